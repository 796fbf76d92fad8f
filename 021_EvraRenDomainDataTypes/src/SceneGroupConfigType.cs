/*
 * Lists the scene group configurations. Null is 0, so it is the default value. Values are implicit
 * by order, so inserting a member shifts the numbers of every member after it.
 */
namespace EvraRen.Domain.DataTypes
{
    public enum SceneGroupConfigType
    {
        Null,
        Mono,
        Stereo,
        StitchedMono,
        StitchedStereo,
        CameraStationary,
        Field,
        OnePairStereoPhotoweld,
        OnePairWeldMapping,
        STEREO_LOCAL,
        SceneConfig,
        Stereo360Stitched,
        StitchedField,
        WorldStationary,
    }
}
