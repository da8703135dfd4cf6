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
    /// A combo box item: it shows its text and keeps its value, such as a card's group Id.
    /// </summary>
    public class FlexListItem
    {
        private readonly string text;
        private readonly string value;
        private readonly Image image;
        private readonly object tag;

        public FlexListItem(string text, string value, Image image, object tag)
        {
            this.text = text;
            this.value = value;
            this.image = image;
            this.tag = tag;
        }
        public string Text
        {
            get { return text; }
        }
        public string Value
        {
            get { return value; }
        }
        public Image Image
        {
            get { return image; }
        }
        public object Tag
        {
            get { return tag; }
        }
        public override string ToString()
        {
            return text;
        }
    }
}
