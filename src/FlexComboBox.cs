using System.Drawing;
using System.Windows.Forms;

namespace CyreZo
{
    /// <summary>
    /// The combo box that lists the cards that can be installed; its items are FlexListItems.
    /// </summary>
    public class FlexComboBox : ComboBox
    {
    }

    /// <summary>
    /// A combo box item: it shows its text and keeps its value, such as a card's group Id. This plain
    /// combo box draws no image and needs no tag.
    /// </summary>
    public class FlexListItem
    {
        private readonly string text;
        private readonly string value;

        public FlexListItem(string text, string value, Image image, object tag)
        {
            this.text = text;
            this.value = value;
        }
        public string Text
        {
            get { return text; }
        }
        public string Value
        {
            get { return value; }
        }
        public override string ToString()
        {
            return text;
        }
    }
}
