/*
 * Run the command handler directly with LOWAPI_FLASH pointed at a temporary file or unset, then
 * check that file and the console output.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace DevelopTool.Tests
{
    public class CommandHandlerTests
    {
        static string Image(int length)
        {
            string path = Books.Temp(".txt");
            File.WriteAllLines(path, Enumerable.Range(0, length).Select(i => (i * 7 % 256).ToString("x")));
            return path;
        }

        static string Run(params string[] args)
        {
            // The console is restored in finally, so a failed assertion does not leave later tests
            // writing into this buffer.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Assert.True(CommandHandler.do_cmd(args));
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void Flash_writes_the_image_and_erases_the_rest_of_its_sectors()
        {
            string flash = Books.Temp(".bin");
            Environment.SetEnvironmentVariable("LOWAPI_FLASH", flash);

            string output = Run("-D", Image(5000));

            byte[] written = File.ReadAllBytes(flash);
            // 8192 is the next multiple of 4096 above 5000, and every byte past the image must
            // read 0xFF.
            Assert.Equal(8192, written.Length);
            Assert.Equal(Enumerable.Range(0, 5000).Select(i => (byte)(i * 7 % 256)), written.Take(5000));
            Assert.All(written.Skip(5000), b => Assert.Equal(0xFF, b));
            Assert.Contains("FLASH擦除完成", output);
            Assert.Contains("FLASH烧写完成", output);
        }

        [Fact]
        public void Flash_without_a_device_reports_open_failed_and_writes_nothing()
        {
            // With the variable unset, the USB open fails and nothing may be written.
            Environment.SetEnvironmentVariable("LOWAPI_FLASH", null);

            string output = Run("-D", Image(10));

            Assert.Contains("USB OPEN FAILED", output);
            Assert.DoesNotContain("FLASH", output);
        }

        [Fact]
        public void Only_two_arguments_are_a_command()
        {
            string flash = Books.Temp(".bin");
            Environment.SetEnvironmentVariable("LOWAPI_FLASH", flash);

            // One or three arguments are not a command; "-X y" is one and is echoed an argument
            // per line without touching the flash.
            Assert.False(CommandHandler.do_cmd(new[] { "-D" }));
            Assert.False(CommandHandler.do_cmd(new[] { "-D", Image(10), "x" }));
            Assert.Equal("-X\n" + "y\n", Run("-X", "y").Replace("\r", ""));
            Assert.False(File.Exists(flash));
        }
    }
}
