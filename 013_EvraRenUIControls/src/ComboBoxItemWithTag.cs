namespace EvraRen.UI.Controls
{
    /// <summary>
    /// Combo box item that shows its text and carries a value of any type in <see cref="Tag"/>.
    /// </summary>
    public class ComboBoxItemWithTag
    {
        public ComboBoxItemWithTag(string text, object tag)
        {
            Text = text;
            Tag = tag;
        }

        public string Text { get; }

        public object Tag { get; }

        public override string ToString()
        {
            return Text;
        }
    }
}
