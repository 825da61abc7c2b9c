/*
 * Holds a leader skill's id, name, description, level, value and recast; the JSON constructor
 * assigns none of them.
 */
using SimpleJSON;

namespace Gacha
{
    public class LeaderSkill
    {
        public int Id;
        public string Name;
        public string Desc;
        public int Level;
        public int Value;
        public int Recast;

        public LeaderSkill(JSONNode data)
        {
        }
    }
}
