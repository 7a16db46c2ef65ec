// Stand-in for Proyecto26's StaticCoroutine (not on NuGet), which runs coroutines on Unity's frame
// loop. With no engine here, the host (the example, the tests) calls Update() once per frame.
using System.Collections;
using System.Collections.Generic;

namespace Proyecto26
{
    public static class StaticCoroutine
    {
        private static readonly List<IEnumerator> routines = new List<IEnumerator>();

        /// <summary>
        /// Runs the routine's first step at once, as Unity does, and keeps it for the next frames
        /// unless it has already finished.
        /// </summary>
        public static void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                routines.Add(routine);
            }
        }

        /// <summary>
        /// One frame: every kept routine takes one more step; finished ones are dropped. Routines
        /// started during the frame wait for the next one.
        /// </summary>
        public static void Update()
        {
            foreach (IEnumerator routine in routines.ToArray())
            {
                if (!routine.MoveNext())
                {
                    routines.Remove(routine);
                }
            }
        }
    }
}
