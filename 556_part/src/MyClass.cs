/*
 * Holds a time value t, coordinates x, y and z, and two lookup tables, and Calculate combines t, x
 * and y into one float. The helpers pass boxed arguments through the Boo runtime: sin/s and cos/c
 * unbox to double, and rand scales random numbers with runtime operator dispatch so any numeric
 * type works. The constructor zeroes the numbers through InitializeFields, but EventChannels and
 * FftBar must be assigned before i or f is called.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;

[System.Serializable]
public   class MyClass: Talnetec.Core.IParser {
   protected double pi;
   
      protected System.Random rnd;
   
      public virtual float T {
         get { return t; }
         set {
            t = value;
         }
      }
   
      protected float t;
   
      public virtual float X {
         get { return x; }
         set {
            x = value;
         }
      }
   
      protected float x;
   
      public virtual float Y {
         get { return y; }
         set {
            y = value;
         }
      }
   
      protected float y;
   
      public virtual float Z {
         get { return z; }
         set {
            z = value;
         }
      }
   
      protected float z;
   
      public virtual Hashtable EventChannels {
         get { return eventChannels; }
         set {
            eventChannels = value;
         }
      }
   
      protected Hashtable eventChannels;
   
      public virtual Hashtable FftBar {
         get { return fftBar; }
         set {
            fftBar = value;
         }
      }
   
      protected Hashtable fftBar;
   
   public double rand() {
      return rnd.NextDouble();
   }
   
   [Boo.Lang.DuckTypedAttribute]
   public object rand(object v) {
      // Multiplies a value in [0, 1) by v, so v = 10 yields a number in [0, 10).
      return RuntimeServices.InvokeBinaryOperator("op_Multiply", rnd.NextDouble(), v);
   }
   
   [Boo.Lang.DuckTypedAttribute]
   public object rand(object min, object max) {
      // Computes min + r * (max - min); with min = 2, max = 5 and r = 0.5 this gives 3.5, and the
      // range is [min, max).
      return RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Multiply", rnd.NextDouble(), RuntimeServices.InvokeBinaryOperator("op_Subtraction", max, min)), min);
   }
   
   public double sin(object v) {
      return Math.Sin(RuntimeServices.UnboxDouble(v));
   }
   
   public double s(object v) {
      return Math.Sin(RuntimeServices.UnboxDouble(v));
   }
   
   public double cos(object v) {
      return Math.Cos(RuntimeServices.UnboxDouble(v));
   }
   
   public double c(object v) {
      return Math.Cos(RuntimeServices.UnboxDouble(v));
   }
   
   public object i(object v) {
      // A Hashtable returns null for a missing key instead of throwing.
      return eventChannels[v];
   }
   
   public object f(object v) {
      return fftBar[v];
   }
   
   public virtual float Calculate() {
      // With t, x and y all 0, this is sin(cos 0) + cos(4 * cos 0) = sin 1 + cos 4 ≈ 0.841 - 0.654
      // ≈ 0.188, and the t * 10 term then grows linearly.
      return (float)(((t) * (10)) + (s((x) * (3) + c((t) * (3)))) + (c((y) * (3) + 4 * c((x) + (t) * (3)))));
   }
   
   public MyClass() {
      this.InitializeFields();
   }
   
   internal void InitializeFields() {
      pi = Math.PI;
      rnd = (new Random());
      t = ((float)(0));
      x = ((float)(0));
      y = ((float)(0));
      z = ((float)(0));
   }
 }
