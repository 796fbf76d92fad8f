/*
 * Round-trips an ASCII payload through CryptedBinaryStream. One instance, built with true as its
 * second argument, writes the text to a file under the folder three levels above the test output.
 * A second instance on the same path reads it back in 10-byte chunks, and the result must equal
 * the input. The first using block closes before the second opens, so the writer is disposed
 * before reading starts.
 */
using System.IO;
using System.Text;
using NUnit.Framework;

namespace EvraRen.Utilities.Tests
{
    [TestFixture]
    public class CryptedBinaryStreamTest
    {
        readonly string Filename = Path.GetFullPath(
            SolutionDirPath + @"\Testprojects\CryptedBase64StreamTest.txt");
        const string Payload = "w23ry89&*)^H&*#t8#$T^RT(#^*Ohc....wefwefwe78te32368t23t23rfg7i";


        static string SolutionDirPath
        {
            get
            {
                // Walks three directories up from the test output directory.
                return Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "..")); 
            }
        }

        void WriteStream(Stream stream, string text)
        {
            // Encoding.ASCII turns any non-ASCII character into '?', so the payload must stay
            // ASCII for the round trip to match.
            byte[] byteData = Encoding.ASCII.GetBytes(text);
            stream.Write(byteData, 0, byteData.Length);
            stream.Flush();
        }

        string ReadStream(Stream stream)
        {
            string readContents = "";
            var data = new byte[10];
            int nBytesRead;
            while ((nBytesRead = stream.Read(data, 0, 10)) > 0)
            {
                // Decodes only the nBytesRead bytes actually filled, because the last chunk can be
                // shorter than 10.
                readContents += Encoding.ASCII.GetString(data, 0, nBytesRead);
            }
            return readContents;
        }

        [Test]
        public void TestEncryptAndDecryptReturnsOriginalText()
        {
            using (CryptedBinaryStream cryptedStream = new CryptedBinaryStream(Filename, true))
            {
                WriteStream(cryptedStream.CryptedStream, Payload);
            }

            using (var cryptedStream = new CryptedBinaryStream(Filename))
            {
                string readTest = ReadStream(cryptedStream.CryptedStream);
                Assert.AreEqual(Payload, readTest);
            }

        }
    }
}
