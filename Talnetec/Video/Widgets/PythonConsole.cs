/*
 * Provides a Python console made of two widgets backed by an IronPython engine. PythonConsole is a
 * line editor that keeps entered lines in a history cycled with the arrow keys, and completes
 * identifiers on Tab by evaluating dir() listings in the engine. PythonConsoleOutput keeps the
 * last ten lines in a ring buffer and rebuilds its label text only after new lines arrive.
 */
using System;
using System.Collections.Generic;
using IronPython.Hosting;
using IronPython.Runtime.Exceptions;

namespace Talnetec.Video.Widgets {
    public class PythonConsoleOutput : TextLabel {
        private PythonEngine PyEngine;

        /// <summary>
        /// Capacity of the ring buffer; cursor is the slot written next, which is also the oldest
        /// line once the buffer has wrapped.
        /// </summary>
        private int lineCount = 10;
        private int cursor = 0;
        private string[] lines;
        private bool dirty = false;

        public PythonConsoleOutput( PythonEngine PyEngine, Widget parent ) : base( parent ) {
            this.PyEngine = PyEngine;
            Size = new Talnetec.Core.Math3d.Vec2( 700, 490 );
            Position = new Talnetec.Core.Math3d.Vec2( 50, 50 );
            DrawBorder = true;
            VerticalAlignment = Align.Right;
            Wrap = true;
            Text = "";
            lines = new string[lineCount];
        }

        public void AddText( string text ) {
            string[] t;

            // Carriage returns are trimmed only at the ends; each newline-separated piece goes to
            // addLine, which drops empty ones.
            string newText = text.Trim( '\r' );
            t = newText.Split( '\n' );

            foreach( string s in t ) {
                addLine( s.Trim( '\n' ) );
            }
        }

        private void addLine( string line ) {
            if( line.Length == 0 ) return;
            dirty = true;
            lines[cursor] = line + '\n';
            cursor++;
            cursor = cursor % lineCount;
        }

        public override void Render() {
            if( dirty ) {
                Text = string.Empty;
                int c = cursor;

                foreach( string s in lines ) {
                    Text += lines[c];
                    c++;
                    c = c % lineCount;
                }
            }
            dirty = false;
            base.Render();
        }
    }

    public class PythonConsole : LineEdit {
        private PythonEngine PyEngine;
        private MyList completionList = new MyList();
        private MyList historyList = new MyList();
        private bool changed = false;

        public PythonConsole( PythonEngine PyEngine ) {
            this.PyEngine = PyEngine;
            TextEntered += new TextEnteredEventHandler( onEnter );
            Text = "";
        }

        public PythonConsole( PythonEngine PyEngine, Widget parent ) : base( parent ) {
            this.PyEngine = PyEngine;
            TextEntered += new TextEnteredEventHandler( onEnter );
            Text = "";
        }

        public override void OnKey( KeyState state ) {
            if( !Focused ) return;

            // LineEdit edits first; then any key except Tab marks the text changed, so the next
            // Tab rebuilds the completion list.
            base.OnKey( state );

            if( state.Key == Key.Tab ) {
                Tab( state );
            } else {
                changed = true;
            }

            if( state.Key == Key.ArrowUp ) {
                // Up walks back through history and Down forward; an empty result leaves the line
                // untouched, otherwise the cursor goes to the end.
                string foo = historyList.Prev();
                if( foo.Length > 0 ) {
                    Text = foo;
                    MoveEnd();
                }
            } else if( state.Key == Key.ArrowDown ) {
                string foo = historyList.Next();
                if( foo.Length > 0 ) {
                    Text = foo;
                    MoveEnd();
                }
            }
        }

        public void Tab( KeyState state ) {
            //move back and search for an identifier
            int i = text.Length;
            // Scans back over letters, digits, dots and underscores, so for "x = os.pa" i stops
            // after the last space: str1 is "x = " and str2 is "os.pa".
            while( i > 0 ) {
                char c = text[i - 1];
                if( char.IsLetterOrDigit( c ) || c == '.' || c == '_' )
                    i--;
                else
                    break;
            }

            //receded back. now it's at the beginning of some identifier
            string str1 = text.Substring( 0, i );
            string str2 = text.Substring( i, text.Length - i );

            if( str2.Length == 0 ) completionList.Reset();
            // "os.pa" gives temp "os" and fragment "pa"; a plain "pr" gives an empty temp.
            string[] s = str2.Split( '.' );
            string temp = "";
            for( int j = 0; j < s.Length - 1; j++ ) {
                temp += s[j];
                if( j != s.Length - 2 )
                    temp += ".";
            }

            // Only the first Tab after an edit queries the engine; later Tabs cycle through the
            // list already built.
            if( changed ) {
                changed = false;
                completionList.Clear();
                completionList.Reset();
                try {
                    // Lists the names in temp, or in the current scope when temp is empty, that
                    // start with the fragment; a bare name also gets matching builtins.
                    string code = string.Format( "[completionoptions for completionoptions in dir({0}) if completionoptions.startswith('{1}')]", temp, s[s.Length - 1] );
                    IEnumerable<string> vars = PyEngine.EvaluateAs<IEnumerable<string>>( code );
                    completionList.AddRange( vars );

                    if( s.Length == 1 ) {
                        code = string.Format( "[completionoptions for completionoptions in dir(__builtins__) if completionoptions.startswith('{0}')]", s[0] );
                        vars = PyEngine.EvaluateAs<IEnumerable<string>>( code );
                        completionList.AddRange( vars );
                    }
                } catch( Exception ) {
                    //no matches. cool!
                }
            }

            if( completionList.Count > 0 ) {
                string dot = "";
                if( s.Length != 1 ) {
                    dot = ".";
                }
                // Shift+Tab steps backwards; the rebuilt line keeps the text before the identifier
                // and its object path.
                if( state.Shift )
                    Text = str1 + temp + dot + completionList.Prev();
                else
                    Text = str1 + temp + dot + completionList.Next();
                MoveEnd();
            }
        }

        private void onEnter( object sender, TextEnteredEventArgs args ) {
            if( args.Text.Length > 0 ) {
                // Only non-empty lines enter history; MoveToEnd resets the position so the next Up
                // returns the newest entry.
                historyList.Add( args.Text );
                historyList.MoveToEnd();
            }
            Text = string.Empty;
        }

        private class MyList : List<string> {
            private int current = 0;
            public void Reset() { current = 0; }

            /// <summary>
            /// From position 0, Next returns the first entry and moves to 1, wrapping at Count; an
            /// out-of-range position restarts at 1. A single entry is always returned, and an empty
            /// list gives an empty string.
            /// </summary>
            public string Next() {
                if( Count == 1 )
                    return this[0];
                if( Count == 0 )
                    return string.Empty;
                if( current < 0 || current >= Count )
                    current = 1;
                Console.WriteLine( current + " " + Count );
                string str = this[current];
                current += 1;
                current %= Count;
                return str;
            }

            public string Prev() {
                if( Count == 1 )
                    return this[0];
                if( Count == 0 )
                    return string.Empty;
                if( current < 0 || current >= Count )
                    current = 1;
                // Steps back before reading: from position 0 with entries a, b, c, Prev returns c
                // and then b.
                current -= 1;
                if( current < 0 )
                    current = Count - 1;
                string str = this[current];

                return str;
            }

            public void MoveToEnd() {
                current = 0;
            }
        }
    }
}
