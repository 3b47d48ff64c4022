/*
 * Asks the user on the console for a window resolution and a full-screen choice, and writes both
 * into the shared Configuration object. SetConfiguration prints each menu, reads one line, and
 * applies the value only when the answer is recognised; any other answer leaves the earlier
 * setting untouched. The prompts run in a fixed order, resolution first, so answers must be typed
 * in that sequence.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Talnetec.Core;


namespace Talnetec.Launcher
{
    public class Console : IConfigurationProvider
    {
        private string banner = @"
    _/_/_/              _/        _/            _/  _/                     
   _/        _/    _/        _/_/_/    _/_/    _/      _/_/_/      _/_/    
  _/  _/_/  _/    _/  _/  _/    _/  _/_/_/_/  _/  _/  _/    _/  _/_/_/_/   
 _/    _/  _/    _/  _/  _/    _/  _/        _/  _/  _/    _/  _/          
 _/_/_/     _/_/_/  _/    _/_/_/    _/_/_/  _/  _/  _/    _/    _/_/_/     
                            .:[ GUIDELINE ]:.
                          .:[L4UNc/73R 1337]:.";

        private string reso = @"
.:[ R350 ]:.
1) 640x480
2) 800x600
3) 1024x768
anything else) i don't give a shit";
        
        private string fullScreen = @"
.:[ f4115cR34N ]:.
Y) Y
N) N
anything else) i don't give a shit";


        /// <summary>
        /// Maps menu keys to sizes; "4" also gives 640x480, the same size as "1".
        /// </summary>
        private static Dictionary<string, Size> r =
            new Dictionary<string, Size>()
        {
            {"1", new Size(640,480) },
            {"2", new Size(800,600)},
            {"3", new Size(1024,768)},
            {"4", new Size(640,480)}
        };

        public void SetConfiguration()
        {
            System.Console.WriteLine(banner);
            System.Console.WriteLine(reso);

            Size res = new Size();

            // Keys are matched exactly, so " 1" or "1." miss and the size stays as it was. A null
            // line from closed input is mapped to empty, since Dictionary rejects null keys.
            if(r.TryGetValue(System.Console.ReadLine() ?? string.Empty, out res))
            {
                Configuration.get().viewPort.Size = res;
            }

            System.Console.WriteLine(fullScreen);

            // Lowercasing lets "Y" and "y" both match; an answer such as "yes" falls through, and
            // FullScreen keeps its prior value.
            switch((System.Console.ReadLine() ?? string.Empty).ToLowerInvariant())
            {
                case "y": Configuration.get().FullScreen = true; break;
                case "n": Configuration.get().FullScreen = false; break;
            }
        }
    }
}
