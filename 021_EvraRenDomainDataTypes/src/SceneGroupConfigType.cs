namespace EvraRen.Domain.DataTypes
{
    public enum SceneGroupConfigType
    {
        /// <summary>
        /// Null is 0, so it is the default value.
        /// </summary>
        Null,
        Mono,
        Stereo,
        StitchedMono,
        StitchedStereo,
        BinocularSurround,
        CameraStationary,
        Field,
        MonoPx,
        MonocularSurround,
        OnePairStereoPhotoweld,
        OnePairWeldMapping,
        Px,
        STEREO_LOCAL,
        Scene2D,
        Scene2DView,
        Scene3D,
        SceneCombo2,
        SceneComboSynchro,
        SceneConfig,
        SingleMonoScene,
        Stereo360Stitched,
        StitchedField,
        StitchedMonoPx,
        StitchedPx,
        WorldStationary,
    }
}
