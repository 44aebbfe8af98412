namespace Assets.Scripts.UI.Buttons.Interfaces
{
    /// <summary>
    /// Buttons with optional labels; each setter fills one label and skips a label that is not
    /// assigned.
    /// </summary>
    public interface ICostButton
    {
        void setCost(string text);
    }

    public interface IActionButton
    {
        void setAction(string text);
    }

    public interface IValueChangeButton
    {
        void setValueChange(string text);
    }
}
