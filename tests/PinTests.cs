/*
 * Checks the PIN flow of AppController end to end: a blank PIN is refused, a set PIN is written to
 * stg-cfg.txt as a base64 password hash, a fresh Configuration reads it back from the file, and a
 * wrong PIN does not open management.
 */
using System;
using Xunit;

namespace ZenriNix.Tests
{
    public class PinTests
    {
        /// <summary>
        /// Makes stg-cfg.txt resolve in the test output folder, where the program looks for it.
        /// </summary>
        public PinTests() { Served.InOutputFolder(); }

        [Fact]
        public void BlankPinIsRefusedAndASetPinIsStoredHashed()
        {
            var app = new AppController();
            try
            {
                var blank = Assert.Throws<Exception>(() => app.SetNewPinCode("   "));
                Assert.Equal("Can't be blank", blank.Message);

                app.SetNewPinCode("4711");
                var stored = Configuration.Singleton.Get("pincode");
                Assert.NotEqual("4711", stored);
                Assert.Equal(Convert.ToBase64String(Ciphers.PasswordHash("4711")), stored);
                Assert.Contains("pincode: " + stored, System.IO.File.ReadAllText("stg-cfg.txt"));

                // The next start reads the file again; a blank line, a value with a space and a
                // repeated key must not stop it.
                System.IO.File.AppendAllText("stg-cfg.txt", "\r\nnote: set by hand\r\npincode: " + stored + "\r\n");
                // Passing true lets Activator use the non-public constructor, so this second
                // Configuration parses the file again instead of reusing Singleton.
                var restarted = (Configuration)Activator.CreateInstance(typeof(Configuration), true);
                Assert.Equal(stored, restarted.Get("pincode"));
                Assert.Equal("set by hand", restarted.Get("note"));

                Assert.False(app.OpenManagement("4712"));
            }
            finally
            {
                // Runs even when an assertion fails.
                app.Shutdown();
            }
        }
    }
}
