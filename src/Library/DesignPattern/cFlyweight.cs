using System.Collections.Generic;

namespace Library.DesignPattern
{
	/// <summary>
	/// A singleton pool of shared objects by key, counted by reference. GetValue hands out the
	/// object of a key (made by Creator on first use) and counts one more user; Release counts one
	/// less and deletes the object (Deletor) when nobody uses it any more, or at once when forced.
	/// </summary>
	public abstract class cFlyweight<TObject, TKey, T> : cSingleton<T> where T : cMonoBehaviourEx
	{
		/// <summary>
		/// One pooled object and the number of its users.
		/// </summary>
		protected sealed class cInfo
		{
			public TObject Object;
			public int RefCount;
		}

		/// <summary>
		/// Keys compared by the subclass's EqualKey.
		/// </summary>
		private sealed class cKeyComparer : IEqualityComparer<TKey>
		{
			private readonly cFlyweight<TObject, TKey, T> m_Owner;
			public cKeyComparer(cFlyweight<TObject, TKey, T> owner) { m_Owner = owner; }
			public bool Equals(TKey a, TKey b) { return m_Owner.EqualKey(a, b); }
			public int GetHashCode(TKey key) { return key == null ? 0 : key.GetHashCode(); }
		}

		protected Dictionary<TKey, cInfo> mInfos;

		protected cFlyweight()
		{
			mInfos = new Dictionary<TKey, cInfo>(new cKeyComparer(this));
		}

		/// <summary>Makes the object of a key; default (null) when it cannot.</summary>
		protected abstract TObject Creator(TKey rtti);
		/// <summary>Deletes an object and clears the reference.</summary>
		protected abstract void Deletor(ref TObject obj);
		/// <summary>Whether two objects are the same one.</summary>
		protected abstract bool Checker(ref TObject obj1, ref TObject obj2);
		/// <summary>Whether two keys are the same.</summary>
		protected abstract bool EqualKey(TKey rtti1, TKey rtti2);

		/// <summary>Hands back an object got from the pool (or deletes one that is not pooled).</summary>
		public abstract void Dispose(ref TObject obj);
		/// <summary>Deletes an object whatever its count.</summary>
		public abstract void ForceDispose(ref TObject obj);

		/// <summary>
		/// Deletes every pooled object and empties the pool.
		/// </summary>
		public virtual void DisposeAll()
		{
			List<cInfo> infos = new List<cInfo>(mInfos.Values);
			mInfos.Clear();
			foreach (cInfo info in infos)
			{
				if (!IsNull(info.Object))
				{
					Deletor(ref info.Object);
				}
			}
		}

		/// <summary>
		/// A new object for key, made by Creator and not put in the pool.
		/// </summary>
		protected TObject CreateValue(TKey key)
		{
			return Creator(key);
		}

		/// <summary>
		/// Puts obj in the pool under key with one user. When the key is pooled already, obj is
		/// given the pooled object instead and the key counts one more user.
		/// </summary>
		protected void RegisterValue(ref TObject obj, TKey key)
		{
			cInfo info;
			if (mInfos.TryGetValue(key, out info))
			{
				info.RefCount++;
				obj = info.Object;
				return;
			}
			mInfos.Add(key, new cInfo() { Object = obj, RefCount = 1 });
		}

		/// <summary>
		/// The pooled object of key, counting one more user; made by Creator and pooled when the
		/// key is not pooled yet. Default (null) when it cannot be made.
		/// </summary>
		public TObject GetValue(TKey key)
		{
			cInfo info;
			if (mInfos.TryGetValue(key, out info))
			{
				info.RefCount++;
				return info.Object;
			}

			TObject obj = Creator(key);
			if (IsNull(obj))
			{
				return default(TObject);
			}
			mInfos.Add(key, new cInfo() { Object = obj, RefCount = 1 });
			return obj;
		}

		protected bool IsContains(TKey key)
		{
			return key != null && mInfos.ContainsKey(key);
		}

		protected bool IsContains(ref TObject obj)
		{
			TKey key;
			return FindKey(obj, out key);
		}

		/// <summary>
		/// One user less of obj; at none (or when forced) it leaves the pool and is deleted. The
		/// caller's reference is cleared. An object not in the pool is left alone.
		/// </summary>
		protected void Release(ref TObject obj, bool force)
		{
			TKey key;
			if (!FindKey(obj, out key))
			{
				return;
			}

			cInfo info = mInfos[key];
			info.RefCount--;
			if (force || info.RefCount <= 0)
			{
				mInfos.Remove(key);
				if (!IsNull(info.Object))
				{
					Deletor(ref info.Object);
				}
				info.Object = default(TObject);
			}
			obj = default(TObject);
		}

		/// <summary>
		/// The key of obj: the entry holding this very reference (even a destroyed one or null),
		/// else the entry that Checker calls the same.
		/// </summary>
		private bool FindKey(TObject obj, out TKey key)
		{
			key = default(TKey);
			foreach (KeyValuePair<TKey, cInfo> pair in mInfos)
			{
				if (ReferenceEquals(pair.Value.Object, obj))
				{
					key = pair.Key;
					return true;
				}
			}
			foreach (KeyValuePair<TKey, cInfo> pair in mInfos)
			{
				TObject pooled = pair.Value.Object;
				TObject other = obj;
				if ((object)pooled != null && (object)other != null && Checker(ref pooled, ref other))
				{
					key = pair.Key;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Null, or a Unity object that has been destroyed.
		/// </summary>
		private static bool IsNull(TObject obj)
		{
			object o = obj;
			if (o == null)
			{
				return true;
			}
			UnityEngine.Object uo = o as UnityEngine.Object;
			return !ReferenceEquals(uo, null) && uo == null;
		}
	}
}
