/// <summary>
/// Plain holder for a character's id, system name and story status, all set by the constructor.
/// </summary>
public class CharacterData
{
    public int Id_;
    public string SystemName_;
    public int StoryStatus_;
    public CharacterData(int id, string systemName, int storyStatus)
    {
        Id_ = id;
        SystemName_ = systemName;
        StoryStatus_ = storyStatus;
    }
}
