namespace Assets.Scripts.Tutorials
{
    /// <summary>
    /// A target of a tutorial trigger that is told which tutorial it serves before it is called.
    /// </summary>
    public interface TutorialDefinitionListener
    {
        TutorialDefinition Tutorial { set; }
    }
}
