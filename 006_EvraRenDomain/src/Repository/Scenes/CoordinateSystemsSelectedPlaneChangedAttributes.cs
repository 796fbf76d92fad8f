/*
 * Carries the previously selected and the newly selected coordinate system plane to handlers of a
 * selected-plane change.
 */
using EvraRen.Domain.Computation;

namespace EvraRen.Domain.Repository.Scenes
{
    public class CoordinateSystemsSelectedPlaneChangedAttributes
    {
        public CoordinateSystem2DPlane oldValue;
        public CoordinateSystem2DPlane newValue;

        public CoordinateSystemsSelectedPlaneChangedAttributes(CoordinateSystem2DPlane oldValue, CoordinateSystem2DPlane newValue)
        {
            this.newValue = newValue;
            this.oldValue = oldValue;
        }
    }
}
