using System;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace EvraRen.UI.Controls.Tests
{
    /// <summary>
    /// The value rules of the numeric controls, set up as the parts' designers set them up.
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class ValueRuleTests
    {
        [Test]
        public void RangeSliderKeepsItsRangeAndValueWithinTheirRules()
        {
            using (var slider = new RangeSlider { Min = 0, Max = 100 })
            {
                int rangeChanges = 0;
                slider.RangeChanged += (s, e) => rangeChanges++;
                slider.RangeStart = 20;
                slider.RangeEnd = 40;

                // Without crossing, a start beyond the end stops at the end.
                slider.RangeStart = 60;
                Assert.That(slider.RangeStart, Is.EqualTo(40));
                slider.RangeStart = 20;

                // As VibrographyTool sets it up: a range moved by the slider stays inside Min..Max and
                // the value sits at its middle.
                slider.RangeCrossingEnabled = true;
                slider.IsRangeDefinedBySlider = true;
                slider.Value = 95;
                Assert.That(new[] { slider.RangeStart, slider.RangeEnd, slider.Value }, Is.EqualTo(new[] { 80, 100, 90 }));
                Assert.That(rangeChanges, Is.EqualTo(6));

                Assert.Throws<ArgumentOutOfRangeException>(() => slider.Value = 101);
                Assert.Throws<ArgumentException>(() => slider.StepSize = 0);
            }
        }

        [Test]
        public void NumericPairUpDownParsesClampsAndStepsTemplateSizes()
        {
            // As ParametersPanel sets up a template size.
            using (var pair = new NumericPairUpDown())
            {
                pair.BeginInit();
                pair.AllowSingleValue = true;
                pair.Delimeter = 'x';
                pair.Increment = 1;
                pair.Maximum = 1000;
                pair.MaximumOfSmallerValue = 1000;
                pair.Minimum = 1;
                pair.MinimumOfBiggerValue = 3;
                pair.Mode = NumericPairUpDownMode.OddNumbers;
                pair.EndInit();

                int changes = 0;
                pair.ValueChanged += (s, e) => changes++;

                // A single number stands for both; typed text is read when the value is asked for.
                pair.Text = "21";
                Assert.That(pair.Value, Is.EqualTo(new NumericPair(21, 21)));
                Assert.That(pair.Text, Is.EqualTo("21x21"));

                pair.UpButton();
                Assert.That(pair.Value.ToSize(), Is.EqualTo(new System.Drawing.Size(23, 23)));

                // An even size steps to the next odd one, and no size goes beyond its limits.
                pair.Text = "20x2000";
                pair.DownButton();
                Assert.That(pair.Value, Is.EqualTo(new NumericPair(19, 999)));
                Assert.That(changes, Is.EqualTo(4));

                // Text that does not parse leaves the value as it was.
                pair.Text = "x";
                Assert.That(pair.Value, Is.EqualTo(new NumericPair(19, 999)));
            }
        }

        [Test]
        public void NumericPairModesMoveTheSmallerTheBiggerOrBothValues()
        {
            var pair = new NumericPair(10, 20);
            pair.IncrementInplace(NumericPairUpDownMode.ModifySmaller, 15, 100, 50);
            Assert.That(pair, Is.EqualTo(new NumericPair(25, 25)));

            pair = new NumericPair(20, 10);
            pair.DecrementInplace(NumericPairUpDownMode.ModifyBigger, 15, 0, 8);
            Assert.That(pair, Is.EqualTo(new NumericPair(8, 8)));

            pair = new NumericPair(10, 20);
            pair.IncrementInplace(NumericPairUpDownMode.ModifyBoth, 5, 22, 50);
            Assert.That(pair, Is.EqualTo(new NumericPair(15, 22)));
        }
    }
}
