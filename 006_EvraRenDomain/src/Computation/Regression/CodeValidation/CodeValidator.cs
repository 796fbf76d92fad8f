/*
 * Runs a numbered series of test cases and writes, for each case, an expected and a calculated
 * result message to a text writer so the two can be compared. Subclasses supply the case count and
 * both messages, and the base class runs them in order.
 */
using System;
using System.IO;

namespace EvraRen.Domain.Computation.Regression.CodeValidation
{
    public abstract class CodeValidator
    {
        /// <summary>
        /// Number of cases, run as ids 0 to TestCases - 1. It is read again on every loop pass.
        /// </summary>
        protected abstract int TestCases { get; }


        protected abstract string GetExpectedResultMessage(int testCaseId);

        protected abstract string CalculateActualResultMessage(int testCaseId);


        public void Validate(TextWriter validationProcessWriter)
        {
            if (validationProcessWriter == null) throw new ArgumentNullException(nameof(validationProcessWriter));

            for (var testId = 0; testId < TestCases; testId++)
            {
                validationProcessWriter.WriteLine("============================TEST CASE {0}============================", testId);

                // Each message is wrapped on its own, so an exception in one case is written as a
                // FAILED line and the remaining cases still run.
                try
                {
                    validationProcessWriter.WriteLine("EXPECTED: " + GetExpectedResultMessage(testId));
                }
                catch (Exception ex)
                {
                    validationProcessWriter.WriteLine("FAILED: GetExpectedResultMessage failed with message: " + ex);
                }
                // Flushing after each message puts output on the underlying stream before the
                // next, possibly slow, calculation begins.
                validationProcessWriter.Flush();

                try
                {
                    validationProcessWriter.WriteLine("CALCULATED: " + CalculateActualResultMessage(testId));
                }
                catch (Exception ex)
                {
                    validationProcessWriter.WriteLine("FAILED: CalculateActualResultMessage failed with message: " + ex);
                }
                validationProcessWriter.Flush();
            }
        }
    }
}
