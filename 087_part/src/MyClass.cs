/*
 * Overrides Calculate to triple the inherited f(20) result, returned as Single.
 */
using System;
using Talnetec.Core;
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override System.Single Calculate()
    {
        return (System.Single)(base.f(20) * 3f);
    }
}
