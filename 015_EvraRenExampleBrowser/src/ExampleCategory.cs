/*
 * Models one node of an example folder tree: its relative path, name, child categories and project
 * file names paired with their creation times. The local and remote browsers build the tree,
 * assign Name and Subcategories and call SetProjectFileNames. FindCategory,
 * CheckIfExamplePathExists and HasAnyProjectFile then walk it recursively. The two private lists
 * stay index-aligned, so GetExampleCTime finds a file's time by the position of its name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EvraRen.ExampleBrowser
{
    /// <summary>
    /// Hold info of category (Folder) and its subcategories and files. Parent category eg: ‘Measure’, its subcategories: ‘Protein’, its subcategories: ‘Go Faster’.
    /// </summary>
    public class ExampleCategory
    {
        /// <summary>
        /// Holds the creation time of each project file at the same index as its name in
        /// _projectFileNames.
        /// </summary>
        readonly List<DateTime> _projectFileCtimes = new List<DateTime>();
        readonly List<string> _projectFileNames = new List<string>();
        /// <summary>
        /// Major version whose "_v" marker GetExampleName strips from display names.
        /// </summary>
        readonly int _versionMajor;

        public ExampleCategory(string relativePath, int versionMajor)
        {
            // "Measure/Protein/" is stored as "Measure\Protein\"; FindCategory compares paths
            // exactly, so callers must pass this backslash form.
            RelativePath = relativePath.Replace('/', '\\');
            _versionMajor = versionMajor;
        }

        internal void SetProjectFileNames(IReadOnlyList<string> filenames, IReadOnlyList<DateTime> ctimes)
        {
            // Rejecting mismatched counts keeps the name and time lists index-aligned; both lists
            // are appended to, so repeated calls add entries rather than replace them.
            if (filenames.Count != ctimes.Count)
                throw new ExampleBrowserException("SetProjectFileNames failed due to: filenames.Count != ctimes.Count");

            _projectFileNames.AddRange(filenames);
            _projectFileCtimes.AddRange(ctimes);
        }

        private ExampleCategory GetSubcategory(string subcategoryName)
        {
            if (!ContainsSubcategory(subcategoryName))
                throw new ExampleBrowserException("Subcategories do not contain subcategory: " + subcategoryName);

            // ContainsSubcategory was just checked, so First cannot throw; with duplicate names
            // the first match wins.
            return Subcategories.First(item => item.Name == subcategoryName);
        }

        internal ExampleCategory FindCategory(string categoryName, string relativeCategoryPath)
        {
            ExampleCategory exampleCategory = null;
            // remote root category contains no files, and no name, we have to go recursivelly
            // to get categories and files and names from subcategories
            if (Subcategories != null)
            {
                // A direct child with a matching name but a different path is discarded, and the
                // search goes deeper.
                if (ContainsSubcategory(categoryName))
                {
                    exampleCategory = GetSubcategory(categoryName);
                    if (exampleCategory.RelativePath != relativeCategoryPath)
                        exampleCategory = null;
                }


                if (exampleCategory == null)
                {
                    // This is a depth-first search in child order that stops at the first hit.
                    // Only children are matched, never this node itself, so the root is never
                    // returned. The result is null when nothing matches or when Subcategories is
                    // null.
                    foreach (var subcategory in Subcategories)
                    {
                        exampleCategory = subcategory.FindCategory(categoryName, relativeCategoryPath);
                        if (exampleCategory != null) break;
                    }
                }
            }

            return exampleCategory;
        }

        internal bool CheckIfExamplePathExists(string relativePath, string selectedExampleFileName)
        {
            var foundExample = false;

            // The file name match is ordinal and case-sensitive, while the path match below
            // ignores case.
            if (ProjectFileNamesExt.Count > 0)
                foundExample = ProjectFileNamesExt.Any(item => item.Equals(selectedExampleFileName));

            var isEqualRelPath = RelativePath.Equals(relativePath, StringComparison.OrdinalIgnoreCase);

            if (isEqualRelPath && foundExample) return true;

            // If this node does not match, any matching descendant makes the result true; a node
            // without subcategories then yields false.
            return Subcategories != null && Subcategories.Any(item =>
                       item.CheckIfExamplePathExists(relativePath, selectedExampleFileName));
        }

        private bool ContainsSubcategory(string subcategoryName)
        {
            return Subcategories != null && Subcategories.Any(item => item.Name == subcategoryName);
        }

        /// <summary>
        /// ProjectFileName must contain the extension.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public DateTime GetExampleCTime(string fileName)
        {
            // Uses the first matching name; an unknown name gives DateTime.MinValue, which
            // IsExampleUpToDate treats as up to date.
            var idx = _projectFileNames.IndexOf(fileName);
            if (idx != -1) return _projectFileCtimes[idx];
            return DateTime.MinValue;
        }

        public string GetExampleName(int exampleIndex)
        {
            if (exampleIndex < 0 || exampleIndex >= ProjectFileNamesExt.Count)
                throw new ExampleBrowserException("exampleIndex must be in the range of ProjectFileNamesExt");

            var fileName = ProjectFileNamesExt[exampleIndex];
            var exampleName = Path.GetFileNameWithoutExtension(fileName);
            // With _versionMajor 7, "Go_v7.mpr" becomes "Go"; every "_v7" in the name is removed,
            // not only the suffix.
            var majorVersion = $"_v{_versionMajor}";
            exampleName = exampleName.Replace(majorVersion, "");

            return exampleName;
        }


        /// <summary>
        /// Relative path from the root examples folder.
        /// </summary>
        public string RelativePath { get; }

        /// <summary>
        /// Name of the category
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Subcategories of this category.
        /// </summary>
        public ExampleCategory[] Subcategories { get; internal set; }

        /// <summary>
        /// Name of the project files including extension.
        /// </summary>
        public IReadOnlyList<string> ProjectFileNamesExt => _projectFileNames;

        internal bool HasAnyProjectFile
        {
            get
            {
                // A null Subcategories counts as zero children.
                var subCategoriesNumber = Subcategories?.Length ?? 0;

                var numberOfExamples = ProjectFileNamesExt.Count(); // number of files from this category

                if (numberOfExamples > 0) return true; // return now due to performance

                if (subCategoriesNumber > 0)
                {
                    // The recursion makes a category whose descendants hold no project files
                    // report false; LocalExampleBrowser drops such folders.
                    return Subcategories.Any(item => item.HasAnyProjectFile);
                }

                return false;
            }
        }
    }
}
