/*
 * Export targets with explicit values 0 to 6, from graph and area data through file formats to
 * project data and reports.
 */
namespace EvraRen.UI.Wizards {
    public enum ExportType {
        GraphData        = 0,
        AreaData         = 1,
        Hdf5Data         = 2,
        StlData          = 3,
        VtkData          = 4,
        ProjectData      = 5,
        Report           = 6
    }
}
