/*
 * Base for load operations that can run as coroutine enumerators: MoveNext keeps iteration going
 * until IsDone is true and yields null at each step, but it never calls Update itself.
 */
using UnityEngine;
using System.Collections;

namespace AssetBundles
{
	public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public object Current
        {
            get
            {
                return null;
            }
        }
        public bool MoveNext()
        {
            return !IsDone();
        }
        
        public void Reset()
        {
        }

        abstract public bool Update();
	
		    abstract public bool IsDone();
    }
}
