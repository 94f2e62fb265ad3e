/*
 * Placeholder item whose text and image URI are fixed values set in its constructor.
 */
using System;

namespace Microsoft.Xbox.Samples.Video.Controls
{
    public class TestObject
    {
        public TestObject()
        {
            this.SomeText = "Foo baz";
            this.ImageUrl = new Uri("http://media.example/thumbnails/poster.png");
        }
        public string SomeText { get; set; }
        public Uri ImageUrl { get; set; }
    }
}
