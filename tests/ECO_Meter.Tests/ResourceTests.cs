using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
                Assert.Contains( "image/" + image + ".png", resources.Keys );
            }

            byte[] baml = ReadAll( (Stream)resources["resource/uiresource.baml"] );
            foreach ( string key in new[] { "Style_Button_Info", "Style_Button_Mini", "Style_Button_Close", "Style_Button_Info_Close" } )
            {
                // BAML keeps each key as a length-prefixed string.
                byte[] stored = new[] { (byte)key.Length }.Concat( Encoding.UTF8.GetBytes( key ) ).ToArray();
                Assert.True( IndexOf( baml, stored ) >= 0, key );
            }

            Assert.True( File.Exists( Path.Combine( Path.GetDirectoryName( app.Location ), "ECO Meter.ico" ) ) );
        }

        private static byte[] ReadAll( Stream stream )
        {
            MemoryStream copy = new MemoryStream();
            stream.CopyTo( copy );
            return copy.ToArray();
        }

        private static int IndexOf( byte[] data, byte[] part )
        {
            for ( int i = 0; i + part.Length <= data.Length; i++ )
            {
                if ( data.Skip( i ).Take( part.Length ).SequenceEqual( part ) )
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
