/*
 * Defines a BaseGeneratedParser subclass whose Calculate override always returns one fixed float.
 */
using System.Linq.Expressions;
using System.Windows.Interactivity;
using System.Windows;
using Talnetec.Core.Interface_Implementations;
using Talnetec.Core;
using Talnetec.Interfaces;

public class MyClass : BaseGeneratedParser
{
  /// <summary>
  /// Reads no fields or arguments, so every call returns the same value.
  /// </summary>
  public override float Calculate() { return 3072.0f; }
}
