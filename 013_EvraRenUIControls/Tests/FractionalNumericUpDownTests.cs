/*
 * Two tests of the fraction up-down control. The first sets limits of 0 to 4 and checks stepping,
 * text and range handling. The second checks that a very small value, set with the default limits,
 * stays above zero.
 */
using System.Threading;
using NUnit.Framework;

namespace EvraRen.UI.Controls.Tests
{
    [TestFixture, Apartment(ApartmentState.STA)]
    public class FractionalNumericUpDownTests
    {
        [Test]
        public void FractionalNumericUpDownStepsThroughWholeNumbersAndUnitFractions()
        {
            using (var upDown = new FractionalNumericUpDown())
            {
                upDown.BeginInit();
                upDown.Minimum = 0M;
                upDown.Maximum = 4M;
                upDown.EndInit();

                upDown.Value = 1M;
                // From 1, each step down moves to the next unit fraction: 1/2, then 1/3.
                upDown.DownButton();
                Assert.That(upDown.Text, Is.EqualTo("1/2"));
                upDown.DownButton();
                Assert.That(upDown.Text, Is.EqualTo("1/3"));

                // A typed fraction is read as the nearest unit fraction; values stay within the limits.
                upDown.Text = "3/10";
                Assert.That(upDown.Value, Is.EqualTo(1M / 3M));
                Assert.That(upDown.Text, Is.EqualTo("1/3"));
                upDown.Value = 0.2M;
                Assert.That(upDown.Text, Is.EqualTo("1/5"));
                // 9 is above the maximum of 4, yet it is clamped to 4 without an exception, and
                // the up button at 4 stays there. Only -1, below the minimum, throws.
                upDown.Value = 9M;
                Assert.That(upDown.Text, Is.EqualTo("4"));
                upDown.UpButton();
                Assert.That(upDown.Value, Is.EqualTo(4M));
                Assert.Throws<System.ArgumentOutOfRangeException>(() => upDown.Value = -1M);
            }
        }

        [Test]
        public void FractionalNumericUpDownTakesATinyFraction()
        {
            using (var upDown = new FractionalNumericUpDown())
            {
                upDown.Value = 1e-10M;
                Assert.That(upDown.Value, Is.GreaterThan(0M));
            }
        }
    }
}
