using PhSharp;

namespace EvraRen.Domain.Cameras.Extensions
{
    /// <summary>
    /// Checks the results of the Phantom SDK calls.
    /// </summary>
    public static class PhantomResultExtensions
    {
        /// <summary>
        /// Throws when the result is an error (a negative value); success values pass.
        /// </summary>
        /// <exception cref="PhantomCameraException">The call failed.</exception>
        public static void CheckError(this HRESULT result)
        {
            if (result < 0)
            {
                throw new PhantomCameraException("Phantom SDK call failed: " + result);
            }
        }
    }
}
