// Stand-in for the native correlation engine (not available): the helper functions through which the wrappers
// create, dispose and delete engine objects.
using System;
using System.Collections.Generic;
using DigitalImageCorrelationNative;
using Sobriety.Geometry;

public static unsafe class Utils
{
    /// <summary>The shared pointer to a new point searcher, which the searcher's wrapper takes.</summary>
    public static std.PointSearcherSharedPtr* create_PointSearcherWrapper(IList<Point2<float>> points)
    {
        std.PointSearcherSharedPtr* shared = NativeHeap.New<std.PointSearcherSharedPtr>();
        shared->Pointer = dic.PointSearcher.Create(points);
        return shared;
    }

    public static bool is_null_shared_ptr(std.PointSearcherSharedPtr* shared)
    {
        return shared == null || shared->Pointer == null;
    }

    public static dic.PointSearcher* get_DigitalImageCorrelation_PointSearcher_DigitalImageCorrelation_PointSearcher_Ptr_std_shared_ptr_DigitalImageCorrelation_PointSearcher_t(std.PointSearcherSharedPtr* shared)
    {
        return shared->Pointer;
    }

    public static void dispose_DigitalImageCorrelation_PointSearcher_PTR(dic.PointSearcher* native)
    {
        if (NativeHeap.IsLive(native))
            native->Dispose();
    }

    public static void delete_DigitalImageCorrelation_PointSearcher_PTR(dic.PointSearcher* native)
    {
        NativeHeap.Delete(native);
    }

    public static void dispose_DigitalImageCorrelation_WidthDetector_PTR(dic.WidthDetector* native)
    {
        if (NativeHeap.IsLive(native))
            native->Release();
    }

    public static void delete_DigitalImageCorrelation_WidthDetector_PTR(dic.WidthDetector* native)
    {
        NativeHeap.Delete(native);
    }

    public static void dispose_NativeOrderedPoints_PTR(std.NativeOrderedPoints* native)
    {
        if (NativeHeap.IsLive(native))
            native->Dispose();
    }

    public static void delete_NativeOrderedPoints_PTR(std.NativeOrderedPoints* native)
    {
        NativeHeap.Delete(native);
    }

    public static void delete_SurfaceDeformation_PTR(dic.SurfaceDeformation* native)
    {
        NativeHeap.Delete(native);
    }

    public static byte* new_byte_PTR_uint(uint size)
    {
        return NativeHeap.NewBytes(size);
    }

    public static void delete_byte_PTR(void* native)
    {
        NativeHeap.Delete(native);
    }

    public static void delete_DigitalImageCorrelation_ScenePointTracker_PTR(dic.IScenePointTracker* native)
    {
        if (NativeHeap.IsLive(native))
            native->Release();
        NativeHeap.Delete(native);
    }

    public static void delete_DigitalImageCorrelation_SmoothingFilter_PTR(dic.ISmoothingFilter* native)
    {
        NativeHeap.Delete(native);
    }

    public static void delete_DigitalImageCorrelation_DeformationRecomputer_PTR(dic.IDeformationRecomputer* native)
    {
        if (NativeHeap.IsLive(native))
            native->Release();
        NativeHeap.Delete(native);
    }

    public static void delete_DigitalImageCorrelation_CrackDetector_PTR(dic.ICrackDetector* native)
    {
        NativeHeap.Delete(native);
    }

    public static void delete_DigitalImageCorrelation_CrackEstimator_PTR(dic.ICrackEstimator* native)
    {
        NativeHeap.Delete(native);
    }

    public static void delete_DigitalImageCorrelation_CrackAnalyzer_PTR(dic.ICrackAnalyzer* native)
    {
        if (NativeHeap.IsLive(native))
            native->Release();
        NativeHeap.Delete(native);
    }

    public static void delete_DigitalImageCorrelation_PatternFinder_PTR(dic.PatternFinder* native)
    {
        NativeHeap.Delete(native);
    }
}
