/*
 * Holds a calibration's cameras, the deviations of their intrinsics matched by index, and optional
 * properties. Clone copies the cameras through their engine form. CreateAoiCalibration shifts
 * principal points for cropped images. Save and Load turn all of this into XML and back. Numbers
 * are written with the round-trip "R" format under the invariant culture, so Load parses back the
 * written values whatever the machine's locale.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Sobriety.Geometry;

namespace DigitalImageCorrelation.Calibrations
{
    /// <summary>
    /// How a calibration was computed: its grid positions and its root mean square reprojection error (pixels).
    /// </summary>
    public class CalibrationProperties
    {
        public CalibrationProperties(int numberOfTargetPositions, double reprojectionError)
        {
            NumberOfTargetPositions = numberOfTargetPositions;
            ReprojectionError = reprojectionError;
        }

        public int NumberOfTargetPositions { get; }

        public double ReprojectionError { get; }
    }

    /// <summary>
    /// The calibrated cameras of a set-up, each with the deviations of its intrinsics; the world is the first
    /// camera's coordinate system.
    /// </summary>
    public class CalibrationInfo
    {
        public CalibrationInfo(CameraInfo[] cameras, IntrinsicsDeviations[] deviations, CalibrationProperties properties)
        {
            // A null deviations array becomes one default entry per camera. Save indexes
            // Deviations by camera, so a given array needs at least as many entries as Cameras.
            Cameras = cameras ?? throw new ArgumentNullException(nameof(cameras));
            Deviations = deviations ?? cameras.Select(c => new IntrinsicsDeviations()).ToArray();
            Properties = properties;
        }

        public CameraInfo[] Cameras { get; }

        public IntrinsicsDeviations[] Deviations { get; }

        /// <summary>Null for a calibration that was not computed from grid images.</summary>
        public CalibrationProperties Properties { get; }

        public CalibrationInfo Clone()
        {
            // Properties can be shared, since CalibrationProperties has only get-only properties.
            return new CalibrationInfo(
                Cameras.Select(c => CameraInfo.FromEngine(c.ToEngine())).ToArray(),
                Deviations.Select(d => new IntrinsicsDeviations { CameraMatrixDeviations = d.CameraMatrixDeviations, RadialDistortionCoefficientDeviations = d.RadialDistortionCoefficientDeviations }).ToArray(),
                Properties);
        }

        /// <summary>
        /// The calibration of images cut out of each camera's at the area (one per camera): the principal points
        /// move by the areas' offsets.
        /// </summary>
        public CalibrationInfo CreateAoiCalibration(Rect2<int>[] aois)
        {
            if (aois == null) throw new ArgumentNullException(nameof(aois));
            if (aois.Length != Cameras.Length)
                throw new ArgumentException("One area is needed for each camera.", nameof(aois));
            // Cloning first means only the result's camera entries are replaced with shifted ones.
            CalibrationInfo result = Clone();
            for (int i = 0; i < Cameras.Length; i++)
            {
                dic.Camera camera = Cameras[i].ToEngine();
                // The principal point moves by the area's offset: Cx 330 with an area starting at
                // X 100 becomes 230.
                camera.Cx -= aois[i].X;
                camera.Cy -= aois[i].Y;
                result.Cameras[i] = CameraInfo.FromEngine(camera);
            }
            return result;
        }

        public void Save(string xmlFilePath)
        {
            var root = new XElement("CalibrationInfo");
            // Properties are written only when present; Load returns null Properties when the
            // element is absent.
            if (Properties != null)
            {
                root.Add(new XElement("Properties",
                    new XAttribute("NumberOfTargetPositions", Properties.NumberOfTargetPositions),
                    new XAttribute("ReprojectionError", Format(Properties.ReprojectionError))));
            }
            for (int i = 0; i < Cameras.Length; i++)
            {
                dic.Camera c = Cameras[i].ToEngine();
                Vector3<double> r = Cameras[i].GetExtrinsics().GetRotationVector();
                CameraMatrix m = Deviations[i].CameraMatrixDeviations;
                RadialDistortionCoefficients k = Deviations[i].RadialDistortionCoefficientDeviations;
                // Each Camera element holds six space-separated number lists, which Load reads
                // back by name.
                root.Add(new XElement("Camera",
                    Values("CameraMatrix", c.Fx, c.Fy, c.Cx, c.Cy),
                    Values("RadialDistortion", c.K),
                    Values("Rotation", r.X, r.Y, r.Z),
                    Values("Translation", c.T),
                    Values("CameraMatrixDeviations", m.FocalLengthX, m.FocalLengthY, m.CenterX, m.CenterY),
                    Values("RadialDistortionDeviations", k.K1, k.K2, k.K3)));
            }
            new XDocument(root).Save(xmlFilePath);
        }

        public static CalibrationInfo Load(string xmlFilePath)
        {
            XElement root = XDocument.Load(xmlFilePath).Root;
            // A missing root, or a root with another name, is rejected before anything is read.
            if (root == null || root.Name != "CalibrationInfo")
                throw new FormatException("The file holds no camera calibration.");
            XElement properties = root.Element("Properties");
            var cameras = root.Elements("Camera").ToArray();
            if (cameras.Length == 0)
                throw new FormatException("The calibration holds no camera.");
            return new CalibrationInfo(
                cameras.Select(e =>
                {
                    // Read requires exact counts: 4 values for the camera matrix and 3 each for
                    // distortion, rotation and translation.
                    double[] m = Read(e, "CameraMatrix", 4), k = Read(e, "RadialDistortion", 3), r = Read(e, "Rotation", 3), t = Read(e, "Translation", 3);
                    return new CameraInfo(
                        new IntrinsicCameraInfo(new CameraMatrix(m[0], m[1], m[2], m[3]), new RadialDistortionCoefficients(k[0], k[1], k[2])),
                        new ExtrinsicCameraInfo(ExtrinsicCameraInfo.ToVector(r), ExtrinsicCameraInfo.ToVector(t)));
                }).ToArray(),
                cameras.Select(e =>
                {
                    double[] m = Read(e, "CameraMatrixDeviations", 4), k = Read(e, "RadialDistortionDeviations", 3);
                    return new IntrinsicsDeviations
                    {
                        CameraMatrixDeviations = new CameraMatrix(m[0], m[1], m[2], m[3]),
                        RadialDistortionCoefficientDeviations = new RadialDistortionCoefficients(k[0], k[1], k[2]),
                    };
                }).ToArray(),
                properties == null ? null : new CalibrationProperties(
                    (int)properties.Attribute("NumberOfTargetPositions"),
                    double.Parse((string)properties.Attribute("ReprojectionError"), CultureInfo.InvariantCulture)));
        }

        private static XElement Values(string name, params double[] values)
        {
            return new XElement(name, string.Join(" ", values.Select(Format)));
        }

        private static string Format(double value) => value.ToString("R", CultureInfo.InvariantCulture);

        private static double[] Read(XElement camera, string name, int count)
        {
            XElement e = camera.Element(name);
            // A missing element reads as that many zeros, so a file without deviation elements
            // loads with zero deviations.
            double[] values = e == null
                ? new double[count]
                : e.Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            // A list of the wrong length, such as a CameraMatrix with three values, throws
            // FormatException naming the element.
            if (values.Length != count)
                throw new FormatException($"{name} needs {count} values.");
            return values;
        }
    }
}
