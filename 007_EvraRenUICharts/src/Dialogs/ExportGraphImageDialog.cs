/*
 * Shows a small fixed dialog whose property grid edits the width, height and background color used
 * to export a chart image. The caller assigns an ExportGraphImageParameters object, the grid edits
 * that object in place, and after OK the caller reads it back through the same property. The
 * grid's display names and descriptions come from the localized attributes on the parameter
 * properties.
 */
using System.Drawing;
using System.Windows.Forms;
using EvraRen.UI.Controls;

namespace EvraRen.UI.Charts.Dialogs
{
    internal partial class ExportGraphImageDialog : Form
    {
        public ExportGraphImageDialog()
        {
            InitializeComponent();
        }

        public ExportGraphImageParameters ImageParameters
        {
            // Returns the object the grid is editing, including any edits made by the user; it is
            // null if nothing was assigned.
            get { return (ExportGraphImageParameters) _propertyGrid.SelectedObject; }
            set { _propertyGrid.SelectedObject = value; }
        }
    }

    internal class ExportGraphImageParameters
    {
        public ExportGraphImageParameters(int width, int height, Color backColor)
        {
            Width = width;
            Height = height;
            BackColor = backColor;
        }

        /// <summary>
        /// The attribute arguments are resource keys for the name and help text the property grid
        /// shows.
        /// </summary>
        [LocalizedDisplayName("width")]
        [LocalizedDescription("widthDesc")]
        public int Width { get; set; }

        [LocalizedDisplayName("height")]
        [LocalizedDescription("heightDesc")]
        public int Height { get; set; }

        [LocalizedDisplayName("background")]
        [LocalizedDescription("backgroundDesc")]
        public Color BackColor { get; set; }
    }
}
