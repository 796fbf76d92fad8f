/*
 * Holds three template sizes as an immutable value that can be serialized as a data contract. Each
 * Change method returns a copy with one size replaced and the other two carried over, leaving the
 * original value as it was.
 */
using System.Drawing;
using System.Runtime.Serialization;

namespace EvraRen.Domain.Repository
{
    [DataContract]
    public struct DetachedSceneParameters
    {
        public DetachedSceneParameters(Size templateSizeInTime, Size templateSizeStereo, Size templateSizeWidth)
        {
            TemplateSizeInTime = templateSizeInTime;
            TemplateSizeStereo = templateSizeStereo;
            TemplateSizeWidth = templateSizeWidth;
        }

        /// <summary>
        /// Private setters keep the value read-only to callers, while the data-contract serializer
        /// can still restore it.
        /// </summary>
        [DataMember]
        public Size TemplateSizeInTime { get; private set; }

        [DataMember]
        public Size TemplateSizeStereo { get; private set; }

        [DataMember]
        public Size TemplateSizeWidth { get; private set; }

        /// <summary>
        /// The result must be assigned, for example p = p.ChangeTemplateSizeInTime(size); calling
        /// the method alone leaves p unchanged.
        /// </summary>
        public DetachedSceneParameters ChangeTemplateSizeInTime(Size templateSizeInTime)
        {
            return new DetachedSceneParameters(templateSizeInTime, TemplateSizeStereo, TemplateSizeWidth);
        }

        public DetachedSceneParameters ChangeTemplateSizeStereo(Size templateSizeStereo)
        {
            return new DetachedSceneParameters(TemplateSizeInTime, templateSizeStereo, TemplateSizeWidth);
        }

        public DetachedSceneParameters ChangeTemplateSizeWidth(Size templateSizeWidth)
        {
            return new DetachedSceneParameters(TemplateSizeInTime, TemplateSizeStereo, templateSizeWidth);
        }
    }
}
