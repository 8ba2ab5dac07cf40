/*
 * Checks two text helpers: SetMatch filling a template, and GetCurrentEncoding detecting a file's
 * encoding.
 */
using System.IO;
using System.Text;
using SnsPro.Helper;
using Xunit;

namespace SnsPro.Tests
{
    /// <summary>
    /// The text helpers: template replacement and the encoding of a text file.
    /// </summary>
    public class TextHelperTests
    {
        [Fact]
        public void SetMatch_writes_the_value_as_it_is_in_a_template()
        {
            // The value contains $1, which is expected to appear literally rather than act as a
            // regex group reference.
            Assert.Equal("name=\"5 $1\"", "name=\"old\"".SetMatch("name=\"{val}\"#\"#", "5 $1"));
        }

        [Fact]
        public void GetCurrentEncoding_reads_the_byte_order_mark()
        {
            string path = Path.GetTempFileName();
            try
            {
                // Encoding.Unicode writes a UTF-16 little-endian byte order mark, which the helper
                // must recognise.
                File.WriteAllText(path, "가나", Encoding.Unicode);

                Assert.Equal(Encoding.Unicode, Tools.ContorlsEvent.GetCurrentEncoding(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
