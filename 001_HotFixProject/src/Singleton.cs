/*
 * Creates one shared T on the first read of Instance and returns that same object on every later
 * read.
 */
using UnityEngine;

namespace HotFix_Project
{
    public class Singleton<T> where T : new()
    {
        private static T instance;
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new T();
                }
                return instance;
            }
        }
    }
}
