/*
 * Specifies IndexMinBy and IndexMaxBy and the file-name helpers. The index helpers return a tuple
 * whose Item2 is the winning index. They throw ArgumentNullException for a null source and
 * InvalidOperationException for an empty one. IsFileSystemValidName rejects names that start or
 * end with a dot or a space, and a name with certain symbols. ReplaceInvalidCharacters leaves a
 * valid name unchanged.
 */
namespace EvraRen.Utilities.Tests
{
    using System;
    using System.Collections.Generic;
    using NUnit.Framework;

    [TestFixture]
    public class StringAndEnumerationExtensionTests
    {
        [Test]
        public void IndexMaxAndMinBy_ReturnsCorrectValueAndIndex()
        {
            double[] nullArray = null;
            Assert.Throws<ArgumentNullException>(() => EnumerableAndListExtensions.IndexMinBy<double, double>(nullArray, item => item));
            Assert.Throws<ArgumentNullException>(() => EnumerableAndListExtensions.IndexMaxBy<double, double>(nullArray, item => item));

            double?[] testArray = new double?[3] { 34.34, null, 23423.23423 };
            var minAndIndexNull = testArray.IndexMinBy(item => item);
            var maxAndIndexNull = testArray.IndexMaxBy(item => item);

            // With a null entry, the minimum is at index 1, so a null key ranks below any number,
            // as in the default nullable comparison.
            Assert.AreEqual(1, minAndIndexNull.Item2);
            Assert.AreEqual(2, maxAndIndexNull.Item2);

            var emptyTuples = new List<Tuple<double, int>>();
            // Empty input throws InvalidOperationException instead of returning a default tuple.
            Assert.Throws<InvalidOperationException>(() => emptyTuples.IndexMinBy(item => item.Item2));
            Assert.Throws<InvalidOperationException>(() => emptyTuples.IndexMaxBy(item => item.Item1));

            var testValues = new[]
            {
                Tuple.Create(555.4, 23.4, 234.4),
                Tuple.Create(555.4, 123.4, 234.4),
                Tuple.Create(555.4, 323.4, 234.4),
                Tuple.Create(555.4, 523.4, 234.4)
            };

            var minAndIndex1 = testValues.IndexMinBy(item => item.Item2);
            // Item2 is the index: 23.4 at position 0 is the smallest key and 523.4 at position 3
            // is the largest.
            Assert.AreEqual(minAndIndex1.Item2, 0);
            var maxAndIndex1 = testValues.IndexMaxBy(item => item.Item2);
            Assert.AreEqual(maxAndIndex1.Item2, 3);
        }

        [Test]
        public void IsFileSystemValidName_Invalid()
        {
            // A lone dot, or a dot at either end, makes a name invalid.
            Assert.False(".".IsFileSystemValidName());
            Assert.False(".asdasf".IsFileSystemValidName());
            Assert.False("asdasf.".IsFileSystemValidName());
            Assert.False(".asdasf.".IsFileSystemValidName());
            // A name that is just a space, or has a space at either end, is invalid.
            Assert.False(" ".IsFileSystemValidName());
            Assert.False(" ddfd".IsFileSystemValidName());
            Assert.False("ddfd ".IsFileSystemValidName());
            Assert.False(" ddfd ".IsFileSystemValidName());
            Assert.False("!@$%^&**(()fdfsdg".IsFileSystemValidName());
        }

        [Test]
        public void IsFileSystemValidName_Valid()
        {
            Assert.True("abc".IsFileSystemValidName());
            // Dots and spaces inside a name are allowed.
            Assert.True("abc.def ghi.txt".IsFileSystemValidName());
            Assert.True("abc_def_ghi_txt(1)".IsFileSystemValidName());
        }

        [Test]
        public void MakeFileSystemValidName_Invalid()
        {
            var testString = @"!@$%gddsgs^&**(()fdfsdg";
           
            // Only '%' and '^' are replaced, by 'percentage' and 'circumflex'. The characters '!',
            // '@', '$', '&', '*', '(' and ')' pass through, although IsFileSystemValidName rejects
            // a similar string.
            Assert.AreEqual("!@$percentagegddsgscircumflex&**(()fdfsdg", testString.ReplaceInvalidCharacters());
        }

        [Test]
        public void MakeFileSystemValidName_Valid()
        {
            var testString = "abc.def ghi_txt-zip";

            Assert.AreEqual("abc.def ghi_txt-zip", testString.ReplaceInvalidCharacters());
        }
    }
}
