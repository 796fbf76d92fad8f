/*
 * Names where FLC data comes from: a project name, required and non-empty, and an optional section
 * name that may stay null. Both are fixed once constructed.
 */
using System;

namespace EvraRen.Domain.FlcAnalysis.ProjectAggregation
{
    public class FlcDataDescription
    {
        public FlcDataDescription(string projectName, string sectionName = null)
        {
            if (string.IsNullOrEmpty(projectName))
            {
                throw new ArgumentException("Value cannot be null or empty.", nameof(projectName));
            }

            ProjectName = projectName;
            SectionName = sectionName;
        }

        public string ProjectName { get; }

        public string SectionName { get; }
    }
}
