/*
 * Empty marker attribute; GridCell marks its Text property with it.
 */
using System;

namespace Talnetec.Editor
{
    public class Editable : Attribute
    {
    	
        public Editable()
        { 
        }
    }
}
