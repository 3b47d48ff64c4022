/*
 * Subclasses the base generated parser and overrides Calculate with a constant result.
 */
using System;
using Talnetec;
using Talnetec.Managers;
using Talnetec.Interfaces;
using Talnetec.Core;
using Talnetec.Enums;
using Talnetec.Parser;
using Talnetec.Runtime;
using Talnetec.Registries;
using Talnetec.Registry;
public class MyClass : Talnetec.Core.BaseGeneratedParser{
    public override System.Single Calculate(){
        // The f suffix makes the literal a Single, matching the return type.
        return 400f;
    }
}
