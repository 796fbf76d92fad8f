/*
 * Bit flags for graph annotations, from Y-axis extremes to regression, yield strength and
 * user-defined marks; each is a distinct power of two, so several combine with bitwise OR, and
 * None is zero.
 */
using System;

namespace EvraRen.UI.Controls {
    [Flags]
    internal enum AnnotationType {
                                                               None                  = 0x00,
        [LocalizedDescription("yAxisMinimum"          )] YAxisMinimum          = 0x01,
        [LocalizedDescription("yAxisMaximum"          )] YAxisMaximum          = 0x02,
        [LocalizedDescription("linearRegerssion"      )] LinearRegression      = 0x04,
        [LocalizedDescription("yieldStrengthAnalysis" )] YieldStrengthAnalysis = 0x08,
        [LocalizedDescription("userDefinedAnnotation" )] UserDefinedAnnotation = 0x10
    }
}
