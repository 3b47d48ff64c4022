/*
 * Entry point that only prints a loading message, and its private constructor blocks instances.
 */
using System;

    [System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
public   sealed class ParserModule {
   
      private static void Main(string[] argv) {
         Console.WriteLine("loading boo stuff");
      }
      
      private ParserModule() {
      }
   }
