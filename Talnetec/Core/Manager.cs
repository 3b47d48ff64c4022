/*
 * Static keyed registry of IManageable objects. Each T gets its own dictionary, because static
 * fields belong to each constructed generic type. Add loads an object and stamps its key before
 * Get can return it.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

namespace Talnetec.Core
{
    public class Manager<T> where T : IManageable
    {
        private static TraceSource _log = Logger.get("manager");
        protected static Dictionary<string, T> _data = new Dictionary<string, T>();
        public static int Counter = 0;


        /// <summary>
        /// Returns a sorted copy, so callers cannot change the registry through it.
        /// </summary>
        public static string[] Keys
        {
            get
            {
                List<string> keys = new List<string>();
                keys.AddRange(_data.Keys);
                keys.Sort();
                return keys.ToArray();
            }
        }



        public static T Get(string index)
        {
            if (_data.ContainsKey(index))
            {
                return _data[index];
            }
            else
            {
                throw new Error("manager: " + index + " bestaat helemaal niet.");
            }
        }

        /// <summary>
        /// Replaces or inserts without calling Load or setting Key.
        /// </summary>
        public static void Set(string index, T value)
        {
            _data[index] = value;
        }

        /// <summary>
        /// A duplicate key throws before Load runs. If Load throws, nothing is stored and Key stays
        /// unset.
        /// </summary>
        public static void Add(string index, T value)
        {
            if (_data.ContainsKey(index))
            {
                throw new Error("manager AddInstant: " + index + " is al geset.");
            }
            value.Load();
            _data[index] = value;
            value.Key = index;


        }

        public static bool ContainsKey(string key)
        {
            return _data.ContainsKey(key);
        }
    }
}
