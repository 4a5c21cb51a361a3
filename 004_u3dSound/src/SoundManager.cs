/*
 * Singleton MonoBehaviour that reads sound group and sound definitions from XML under Resources,
 * builds one SoundGroup of pooled channels per group, and routes play, fade, stop, pause and
 * volume requests to the group named in each sound's definition. LoadScene must run before any
 * sound can be found, because it triggers the one-time config load that fills the three
 * dictionaries. Every frame Update ticks each group, which ticks its channels. UnLoadScene stops
 * channels playing that scene's sounds and drops its preloaded clips.
 */
using UnityEngine;
using System.Collections.Generic;

using u3dSound;

/// <summary>
/// 声音管理
/// </summary>
public class SoundManager : MonoBehaviour
{
	private static SoundManager mInstance;
	/// <summary>
	/// Returns null for the rest of the session once the manager in use is destroyed; otherwise it
	/// adopts a SoundManager already in the scene or creates one on a new GameObject, and keeps it
	/// across scene loads.
	/// </summary>
	public static SoundManager Instance
	{
		get
		{
			if (isDestroy)
				return null;
			if (mInstance == null)
			{
				mInstance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
				if (mInstance == null)
				{
					mInstance = new GameObject("SoundManager").AddComponent<SoundManager>();

				}
				DontDestroyOnLoad(mInstance.gameObject);
			}
			return mInstance;
		}
	}

	/// <summary>
	/// Group definitions by name; a non-empty dictionary tells LoadConfig the XML has already been
	/// read.
	/// </summary>
	private Dictionary<string, GroupVO> groupVODic = new Dictionary<string, GroupVO>();
	/// <summary>
	/// Keyed by scene and name joined with no separator, e.g. scene "Battle" and name "Hit" give
	/// "BattleHit".
	/// </summary>
	private Dictionary<string, PropVO> propVODic = new Dictionary<string, PropVO>();
	private Dictionary<string, SoundGroup> groupDic = new Dictionary<string, SoundGroup>();
	
	// Update is called once per frame
	void Update ()
	{
		if(mInstance == null)
			return;

		foreach(KeyValuePair<string, SoundGroup> ele in groupDic)
		{
			ele.Value.Update();
		}
	}

	void OnDestroy()
	{
		// A second manager leaves the instance in use alone.
		if (mInstance != null && mInstance != this)
			return;
		isDestroy = true;
		if (mInstance != null)
		{
			mInstance = null;
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Static, so it stays true for the rest of the session once the SoundManager in use is destroyed.
	/// </summary>
	private static bool isDestroy = false;

	#region Public Methods
	public Dictionary<string, SoundGroup> GetGroup()
	{
		return groupDic;
	}
	
	public SoundGroup GetGroup(string groupName)
	{
		SoundGroup gp;
		if (groupDic.TryGetValue(groupName, out gp))
			return gp;
		return null;
	}
	
	public Dictionary<string, PropVO> GetPropVO()
	{
		return propVODic;
	}

	public PropVO GetPropVO(string sceneName, string propName)
	{
		PropVO pp;
		if (propVODic.TryGetValue(sceneName+propName, out pp))
			return pp;
		return null;
	}
	
	/// <summary>
	/// The config loads only on the first call; after that, each sound of this scene marked preload
	/// has its clip loaded and cached in its PropVO.
	/// </summary>
	public void LoadScene(string sceneName)
	{
		LoadConfig();
		foreach (KeyValuePair<string, PropVO> ele in propVODic)
		{
			PropVO pp = ele.Value;
			if (pp.scene == sceneName)
			{
				if (pp.preload)
					pp.GetAudioClip();
			}
		}
	}
	
	/// <summary>
	/// Channels in every group whose current sound belongs to the scene are stopped first, then the
	/// cached clips of that scene's preloaded sounds are released; clips loaded on demand stay
	/// cached.
	/// </summary>
	public void UnLoadScene(string sceneName)
	{
		foreach(KeyValuePair<string, SoundGroup> ele in groupDic)
		{
			SoundChannel[] channels = ele.Value.GetChannels();
			for(int index = 0 ; index < channels.Length ; ++index)
			{
				SoundChannel channel = channels[index];
				if(channel.PlayingSoundProp != null && channel.PlayingSoundProp.scene == sceneName)
				{
					channel.Stop();
				}
			}
		}
		
		foreach (KeyValuePair<string, PropVO> ele in propVODic)
		{
			PropVO pp = ele.Value;
			if (pp.scene == sceneName)
			{
				if (pp.preload)
					pp.ClearAudioClip();
			}
		}
	}
	
	void LoadConfig()
	{
		if (groupVODic.Count > 0)
			return;
		GroupVO[] gps;
		PropVO[] pps;
		gps = ImportXMLData<GroupVO>("Sound/Config/Group");
		pps = ImportXMLData<PropVO>("Sound/Config/Prop");
		
		for(int index = 0; index < gps.Length; index++)
		{
			GroupVO gp = gps[index];
			GameObject go = new GameObject(gp.name);
			go.transform.parent = transform;
			groupDic.Add(gp.name,new SoundGroup(go, gp.count));
			groupVODic.Add(gp.name, gp);
		}
		
		for(int index = 0; index < pps.Length; index++)
		{
			PropVO pp = pps[index];
			// The group's path is prefixed in place to the clip name, e.g. path "Sound/Sfx/" and
			// sndName "hit" give "Sound/Sfx/hit"; a sound naming an unknown group throws
			// KeyNotFoundException.
			pp.sndName = groupVODic[pp.group].path+pp.sndName;
			propVODic.Add(pp.scene+pp.name , pp);
		}
	}
	
	/// <summary>
	/// Loads a text asset by its Resources path, removing a trailing ".xml" first, and returns the
	/// items under its sound root; returns null when no asset exists at that path.
	/// </summary>
	static T[] ImportXMLData<T>(string path)
	{
		if(path.EndsWith(".xml"))
			path = path.Substring(0, path.Length-4);
		
		Object dataObj = Resources.Load(path);
		if(dataObj == null)
			return null;
		string xmlText = dataObj.ToString();
		
		System.Text.UTF8Encoding UTF8Encoder = new System.Text.UTF8Encoding();
		byte[] xmlByteArray = UTF8Encoder.GetBytes(xmlText);
		
		XMLParser.Serialization.XmlSerializer xs
			= new XMLParser.Serialization.XmlSerializer(typeof(ListInfo<T>));
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(xmlByteArray);
		ListInfo<T> infos = (ListInfo<T>)xs.Deserialize(memoryStream);
		
		return infos.Items;
	}
	
	public void SetVolume(string groupName = "", float volume = 1.0f)
	{
		if (groupName.Length == 0)
		{
			foreach (KeyValuePair<string, SoundGroup> ele in groupDic)
			{
				ele.Value.Volume = volume;
			}
		}
		else
		{
			GetGroup(groupName).Volume = volume;
		}
	}
	
	public float GetVolume(string groupName)
	{
		return GetGroup(groupName).Volume;
	}
	
	public SoundChannel Play(string sceneName , params string[] propNames)
	{
		// Picks one of the names at random; the int form of Random.Range excludes its upper bound,
		// so three names give index 0, 1 or 2.
		string propName = propNames.Length > 0 ? propNames[Random.Range(0, propNames.Length)] : propNames[0];
		PropVO pvo = GetPropVO(sceneName, propName);
		if (pvo == null)
			return null;
		SoundGroup gp = GetGroup(pvo.group);
		if (gp == null)
			return null;
		// Returns the channel used, or null when the sound or group is unknown, the group is
		// paused, or no channel is free.
		return gp.Play(pvo);
	}

	public SoundChannel Play(string sceneName , string propName, System.Action callback)
	{
		PropVO pvo = GetPropVO(sceneName, propName);
		if (pvo == null)
			return null;
		SoundGroup gp = GetGroup(pvo.group);
		if (gp == null)
			return null;
		return gp.Play(pvo, callback);
	}
	
	public SoundChannel Play(string sceneName , string propName , Vector3 position)
	{
		PropVO pvo = GetPropVO(sceneName, propName);
		if (pvo == null)
			return null;
		SoundGroup gp = GetGroup(pvo.group);
		if (gp == null)
			return null;
		return gp.Play(pvo, position);
	}
	
	public SoundChannel Play(string sceneName , string propName , Transform transformToFollow)
	{
		PropVO pvo = GetPropVO(sceneName, propName);
		if (pvo == null)
			return null;
		SoundGroup gp = GetGroup(pvo.group);
		if (gp == null)
			return null;
		return gp.Play(pvo, transformToFollow);
	}
	
	public SoundChannel FadeIn(string sceneName , string propName, float time, System.Action completeCallback = null)
	{
		PropVO pvo = GetPropVO(sceneName, propName);
		if (pvo == null)
			return null;
		SoundGroup gp = GetGroup(pvo.group);
		if (gp == null)
			return null;
		return gp.FadeIn(pvo, time, completeCallback);
	}
	
	/// <summary>
	/// Fades only the first channel of the group holding this sound; returns null if none holds it.
	/// </summary>
	public SoundChannel FadeOut(string sceneName , string propName, float time, System.Action completeCallback = null)
	{
		PropVO pvo = GetPropVO(sceneName, propName);
		if (pvo == null)
			return null;
		SoundGroup gp = GetGroup(pvo.group);
		if (gp == null)
			return null;
		return gp.FadeOut(pvo, time, completeCallback);
	}

	/// <summary>
	/// True while any channel of the group holds this sound, including paused or fading ones.
	/// </summary>
	public bool IsPlaying(string sceneName , string propName)
	{
		PropVO pvo = GetPropVO(sceneName, propName);
		if (pvo == null)
			return false;
		SoundGroup gp = GetGroup(pvo.group);
		if (gp == null)
			return false;
		return gp.IsPlayingSound(pvo);
	}

	public void Stop(string sceneName , string propName)
	{
		PropVO pvo = GetPropVO(sceneName, propName);
		if (pvo == null)
			return;
		SoundGroup gp = GetGroup(pvo.group);
		if (gp == null)
			return;
		gp.Stop(pvo);
	}
	
	/// <summary>
	/// Pausing also blocks most new plays in the affected groups until ResumeAll; a named group
	/// missing from the dictionary throws KeyNotFoundException.
	/// </summary>
	public void PauseAll(string groupName = "")
	{
		if (groupName.Length == 0)
		{
			foreach (KeyValuePair<string, SoundGroup> ele in groupDic)
			{
				ele.Value.PauseAll();
			}
		}
		else
		{
			groupDic[groupName].PauseAll();
		}
	}
	
	public void ResumeAll(string groupName = "")
	{
		if (groupName.Length == 0)
		{
			foreach (KeyValuePair<string, SoundGroup> ele in groupDic)
			{
				ele.Value.ResumeAll();
			}
		}
		else
		{
			groupDic[groupName].ResumeAll();
		}
	}
	#endregion
}
