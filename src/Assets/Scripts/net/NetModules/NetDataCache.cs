/*
 * Queues parsed HerosList snapshots in a static list guarded by one lock, so inserts and a
 * consumer that takes everything at once can run on different threads.
 */
using UnityEngine;
using System.Collections.Generic;

public  class NetDataCache : Singleton<NetDataCache>
{
	public  NetDataCache ()
	{
	}
	private static object _lock = new object ();
	
	private static List<HerosList> dataCache = new List<HerosList> ();

	
	/// <summary>
	/// Hands back all queued snapshots in insertion order and empties the queue in the same locked
	/// step.
	/// </summary>
	public  List<HerosList> GetNetData ()
	{
		List<HerosList> result = new List<HerosList> ();
		lock (_lock) {
			foreach (HerosList herosList in dataCache) {
				result.Add (herosList);
			}
			dataCache.Clear ();
		}
		return result;
	}
	
	public bool InsertNetData (HerosList data)
	{
		lock (_lock) {
			dataCache.Add (data);
		}
		
		return true;
	}
	
	
	public void clearNetData ()
	{
		lock (_lock) {
			dataCache.Clear ();
		}
	}
}
