/*
 * Demo class whose Run method has an empty body, so calling it performs no work.
 */
using Tao.OpenGl;

using Talnetec.Core.Window;
using Talnetec.Core.Mesh;
using Talnetec.Core.Import;
using Talnetec.Core.Export;
using Talnetec.Video.DynLib;
using Talnetec.Core.Log;
using Talnetec.Core.Math3d;
using Talnetec.Core;
using Talnetec.Core.Mesh.Import;
using Talnetec.Core.Mesh.Export;
using Talnetec.Video.Video;
using Talnetec.Video.Demos;

public class Demo
{
  public void Run()
  {
  }
}
