using System.Collections.Generic;
using System.Windows.Forms;
using EvraRen.Domain.Testers;
using EvraRen.Utilities;

namespace EvraRen.UI.Base.Panels
{
    /// <summary>
    /// Picks the specimen's shape and edits its dimensions; the specimen computes its cross section area, which the
    /// property grid shows as the dimensions change.
    /// </summary>
    public class CrossSectionAreaCalculatorPanel : UserControl
    {
        private readonly Dictionary<SpecimenShape, SpecimenBase> _specimens = new Dictionary<SpecimenShape, SpecimenBase>
        {
            { SpecimenShape.Rectangular, new RectangularSpecimen() },
            { SpecimenShape.Circular, new CircularSpecimen() },
            { SpecimenShape.Tube, new TubeSpecimen() },
            { SpecimenShape.Custom, new CustomSpecimen() },
        };

        private readonly ComboBox _shape;
        private readonly PropertyGrid _dimensions;

        public CrossSectionAreaCalculatorPanel()
        {
            _shape = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, Name = "_shape" };
            _dimensions = new PropertyGrid { Dock = DockStyle.Fill, HelpVisible = false, ToolbarVisible = false, Name = "_dimensions" };
            Controls.Add(_dimensions);
            Controls.Add(_shape);

            _shape.Format += (s, e) => e.Value = ((SpecimenShape)e.ListItem).GetDescription();
            _shape.SelectedIndexChanged += (s, e) => _dimensions.SelectedObject = GetSpecimen();
            _shape.Items.AddRange(new object[] { SpecimenShape.Rectangular, SpecimenShape.Circular, SpecimenShape.Tube, SpecimenShape.Custom });
            _shape.SelectedIndex = 0;
        }

        /// <summary>
        /// The specimen of the selected shape with the dimensions entered.
        /// </summary>
        public SpecimenBase GetSpecimen()
        {
            return _specimens[(SpecimenShape)_shape.SelectedItem];
        }
    }
}
