/*
 * Reads the compiled WPF resource bundle of the app assembly and checks that the images, button
 * styles and icon the windows load were built. Images are matched by resource key, styles by
 * searching the compiled BAML bytes, and the icon as a file beside the assembly.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using ECO_Meter;
using Xunit;

namespace ECO_Meter.Tests
{
    public class ResourceTests
    {
        [Fact]
        public void EveryResourceTheWindowsLoadIsBuilt()
        {
            Assembly app = typeof( IniProcessor ).Assembly;
            Dictionary<string, object> resources = new Dictionary<string, object>();
            using ( ResourceReader reader = new ResourceReader( app.GetManifestResourceStream( "ECO Meter.g.resources" ) ) )
            {
                foreach ( DictionaryEntry entry in reader )
                {
                    resources[(string)entry.Key] = entry.Value;
                }
            }

            string[] images = { "bg_top", "bg", "bg_bottom", "bg_total", "pin_default", "pin_over", "pin_down",
                "item/cpupower", "item/gpupower", "item/cpufan", "item/drampower", "item/u2power", "item/u3power",
                "item/ps2power", "item/pciepower", "item/hdpower", "item/currentw", "item/averagew", "item/totalw" };
            foreach ( string image in images )
            {
                // Keys are lowercase paths with forward slashes, such as image/item/cpupower.png.
                Assert.Contains( "image/" + image + ".png", resources.Keys );
            }

            MemoryStream baml = new MemoryStream();
            ( (Stream)resources["resource/uiresource.baml"] ).CopyTo( baml );
            // Read byte for byte, so that BAML's length-prefixed strings can be searched as text.
            string bamlText = Encoding.GetEncoding( 28591 ).GetString( baml.ToArray() );
            foreach ( string key in new[] { "Style_Button_Info", "Style_Button_Mini", "Style_Button_Close", "Style_Button_Info_Close" } )
            {
                // Style_Button_Info has 17 characters, so it must directly follow a char of value
                // 17, its one-byte length prefix.
                Assert.True( bamlText.Contains( (char)key.Length + key ), key );
            }

            // The icon is checked as a separate file beside the assembly, not inside the resource
            // bundle.
            Assert.True( File.Exists( Path.Combine( Path.GetDirectoryName( app.Location ), "ECO Meter.ico" ) ) );
        }
    }
}
