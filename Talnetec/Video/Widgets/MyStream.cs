/*
 * Adapts a write-only stream to the Python console output widget. Written bytes are decoded as
 * UTF-8 and appended to a string buffer. Flush hands the buffered text to
 * PythonConsoleOutput.AddText and empties the buffer. Reading, seeking, length and position all
 * throw NotSupportedException.
 */
using System;
using System.IO;
using System.Text;
using IronPython.Hosting;

namespace Talnetec.Video.Widgets {
    class MyStream : System.IO.Stream {
        protected System.Text.Encoding encoding = new System.Text.UTF8Encoding();
        protected PythonConsoleOutput outputWidget;
        private PythonEngine PyEngine;
        private string strbuffer = string.Empty;

        public MyStream( PythonConsoleOutput wid ) {
            outputWidget = wid;
        }

        /// <summary>
        /// Reports only writing as possible, matching the members below that throw.
        /// </summary>
        public override bool CanRead {
            get {
                return false;
            }
        }

        public override bool CanSeek {
            get {
                return false;
            }
        }

        public override bool CanWrite {
            get {
                return true;
            }
        }

        public override void Flush() {
            // Nothing reaches the widget until Flush, and an empty buffer is not passed on.
            if( this.strbuffer.Length > 0 ) {
                outputWidget.AddText( this.strbuffer );
                strbuffer = string.Empty;
            }
        }

        public override long Length {
            get {
                throw new NotSupportedException( "MyStream.Length not supported" );
            }
        }

        public override long Position {
            get {
                throw new NotSupportedException( "MyStream.Position not supported" );
            }
            set {
                throw new NotSupportedException( "setting MyStream.Position not supported" );
            }
        }

        public override int Read( byte[] buffer, int offset, int count ) {
            throw new NotSupportedException( "MyStream.Read not supported" );
        }

        public override long Seek( long offset, SeekOrigin origin ) {
            throw new NotSupportedException( "MyStream.Seek not supported" );
        }

        public override void SetLength( long value ) {
            throw new NotSupportedException( "MyStream.SetLength not supported" );
        }

        public override void Write( byte[] buffer, int offset, int count ) {
            // Each chunk is decoded on its own and appended, so repeated writes build one string
            // until the next Flush.
            string s = encoding.GetString( buffer, offset, count );
            strbuffer += s;
        }
    }
}
