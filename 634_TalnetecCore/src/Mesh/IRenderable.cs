namespace Talnetec.Core.Mesh
{
    /// <summary>
    /// This interface provides interchangeable modes of renderin to the script classes. renderable is easy to call all the time... but then you just
    /// waste a lot of cycles. compiling the display list is faster... executing the display list is really fast...
    /// 
    ///  // on init
    ///  if( !isCompiled )
    ///     CompileDisplayList();
    ///  
    ///  // on every use
    ///  Render()	# or ExecuteDisplayList	    depending on performance requirements
    /// </summary>
    public interface IRenderable
    {
        void Render();
        void CompileDisplayList();
        void ExecuteDisplayList();
    }
}
