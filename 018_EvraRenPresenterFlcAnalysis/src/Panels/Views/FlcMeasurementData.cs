/*
 * Immutable row for one project in the measurements panel: its name, geometry in millimetres and
 * section count, which is 0 when it has no named sections.
 */
namespace EvraRen.Presenter.FlcAnalysis.Panels.Views
{
    public struct FlcMeasurementData
    {
        public readonly string ProjectName;
        public readonly int GeometryMm;
        public readonly int SectionCount;

        public FlcMeasurementData(string projectName, int geometryMm, int sectionCount)
        {
            this.ProjectName = projectName;
            this.GeometryMm = geometryMm;
            this.SectionCount = sectionCount;
        }
    }
}
