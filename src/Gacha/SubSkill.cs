/*
 * Holds a sub skill's id, name, description, level, value and recast; the JSON constructor assigns
 * none of them.
 */
using SimpleJSON;

namespace Gacha
{
    [System.Serializable]
    public class SubSkill
    {
        public int Id;
        public string Name;
        public string Desc;
        public int Level;
        public int Value;
        public int Recast;

        public SubSkill(JSONNode data)
        {
        }
    }
}
