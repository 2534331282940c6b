/*
 * Displays a character picture on a UITexture and turns child objects into touch sensor areas.
 * Load is a coroutine: it first fetches the texture through RMS, then scans the children for
 * sensor objects and records them in mSensorList, and only then sets mIsLoaded. Touch and bounds
 * queries read that list or the L2DCollider physics layer. Voice playback keeps one SoundBox
 * handle, stopping the previous sound before starting a new one; the audio callback clears the
 * handle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class T2DModel : MonoBehaviour
{
	private const int MAX_SENSOR_AREA_COUNT = 16;
	private UITexture mT2DCharPic;
	/// <summary>
	/// Stays null until LoadSensorArea runs, so the lookups below need Load to have reached its
	/// sensor scan.
	/// </summary>
	public List<T2DModel.SensorInfo> mSensorList;
	private SoundBox mPlayingVoice;
	private bool mIsLoaded;
	/// <summary>
	/// Sensor id 0 is used as the head; this returns its collider's world-space bounds center, or
	/// Vector3.zero when no sensor 0 exists.
	/// </summary>
	public Vector3 HeadPos
	{
		get
		{
			for (int i = 0; i < this.mSensorList.Count; i++)
			{
				T2DModel.SensorInfo sensorInfo = this.mSensorList[i];
				if (sensorInfo.sensorId == 0)
				{
					T2DModel.SensorInfo sensorInfo2 = this.mSensorList[i];
					return (sensorInfo2.sensorArea.GetComponent<Collider2D>() as PolygonCollider2D).bounds.center;
				}
			}
			return Vector3.zero;
		}
	}
	private void Awake()
	{
		this.mT2DCharPic = base.GetComponent<UITexture>();
	}
	public IEnumerator Load(ushort iCharId)
	{
		yield return this.LoadTexture(iCharId);
		this.LoadSensorArea();
		this.mIsLoaded = true;
	}
	private IEnumerator LoadTexture(ushort iCharId)
	{
		// The old texture is cleared first, so a failed load leaves the picture empty rather than
		// showing the previous character.
		if (this.mT2DCharPic.mainTexture)
		{
			this.mT2DCharPic.mainTexture = null;
		}
		ResObj resObj = new ResObj();
		string picName = GFunction.GetAvgCharPicName(iCharId);
		yield return MonoSingleton<RMS>.Inst.LoadEx(picName, resObj, null, null);
		if (resObj.loadedObj != null)
		{
			this.mT2DCharPic.mainTexture = (Texture)resObj.loadedObj;
		}
		// The loader wrapper is released whether or not the load produced an object.
		resObj.DelObj();
		resObj = null;
	}
	public void UnLoad()
	{
		if (this.mT2DCharPic.mainTexture)
		{
			this.mT2DCharPic.mainTexture = null;
		}
		this.mPlayingVoice = null;
	}
	public virtual IEnumerator SafeUnLoadAndDestroy()
	{
		// When called mid-load, the picture is hidden and the coroutine yields every frame until
		// Load finishes, so Destroy never runs while Load is still adding components.
		if (!this.mIsLoaded)
		{
			GameObjectUtil.SetGobjActive(this.mT2DCharPic.gameObject, false);
			while (!this.mIsLoaded)
			{
				yield return true;
			}
		}
		if (this.mT2DCharPic.mainTexture)
		{
			this.mT2DCharPic.mainTexture = null;
		}
		this.mPlayingVoice = null;
		Destroy(base.gameObject);
		MonoSingleton<RMS>.Inst.DoClearUnusedObj();
	}
	private void LoadSensorArea()
	{
		this.mSensorList = new List<T2DModel.SensorInfo>();
		// Ids 0 to 254 are probed, and gaps are allowed: a missing child or one without a
		// PolygonCollider2D is skipped, so a list index need not equal its sensorId.
		for (int i = 0; i < 255; i++)
		{
			GameObject gameObject = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "@Sensor" + i);
			if (!(gameObject == null))
			{
				PolygonCollider2D component = gameObject.GetComponent<PolygonCollider2D>();
				if (!(component == null))
				{
					T2DModel.SensorInfo sensorInfo = default(T2DModel.SensorInfo);
					sensorInfo.sensorId = i;
					sensorInfo.sensorArea = gameObject.AddComponent<UI_SensorArea>();
					sensorInfo.sensorArea.areaIdx = Convert.ToUInt16(i);
					// Depth becomes priority, for example z 0.25 gives 25 and z -0.013 gives -2;
					// GetTouchIndex prefers the larger value.
					sensorInfo.sensorArea.priority = Mathf.FloorToInt(gameObject.transform.localPosition.z * 100f);
					// This layer matches the mask in GetTouchIndex, and a trigger collider takes
					// no part in physical collisions.
					gameObject.layer = LayerMask.NameToLayer("L2DCollider");
					component.isTrigger = true;
					this.mSensorList.Add(sensorInfo);
				}
			}
		}
	}
	public bool IsSensorPartExist(int id)
	{
		for (int i = 0; i < this.mSensorList.Count; i++)
		{
			T2DModel.SensorInfo sensorInfo = this.mSensorList[i];
			if (sensorInfo.sensorId == id)
			{
				return true;
			}
		}
		return false;
	}
	public bool GetTouchIndex(Camera iCamera, float iXPos, float iYPos, out int oIdx)
	{
		int mask = LayerMask.GetMask(new string[]
		{
			"L2DCollider"
		});
		// The screen point is projected to world space and hit-tested against every L2DCollider on
		// that layer.
		Vector3 vector = iCamera.ScreenToWorldPoint(new Vector3(iXPos, iYPos, 0f));
		Collider2D[] array = Physics2D.OverlapPointAll(new Vector2(vector.x, vector.y), mask);
		int areaIdx = -1;
		// Starting at -1 with a strict comparison means sensors with priority -1 or lower never
		// win, and on equal priority the first hit is kept.
		int num = -1;
		for (int i = 0; i < array.Length; i++)
		{
			GameObject gameObject = array[i].gameObject;
			// Colliders from other models on the same layer are filtered out here.
			if (gameObject.transform.IsChildOf(base.transform))
			{
				UI_SensorArea uI_SensorArea = gameObject.GetComponent<UI_SensorArea>();
				if (!(uI_SensorArea == null) && uI_SensorArea.priority > num)
				{
					num = uI_SensorArea.priority;
					areaIdx = uI_SensorArea.areaIdx;
				}
			}
		}
		if (areaIdx != -1)
		{
			oIdx = areaIdx;
			return true;
		}
		oIdx = -1;
		return false;
	}
	public Vector3 GetSensorCenterPosition(int sensorId)
	{
		for (int i = 0; i < this.mSensorList.Count; i++)
		{
			T2DModel.SensorInfo sensorInfo = this.mSensorList[i];
			if (sensorInfo.sensorId == sensorId)
			{
				T2DModel.SensorInfo sensorInfo2 = this.mSensorList[i];
				return (sensorInfo2.sensorArea.GetComponent<Collider2D>() as PolygonCollider2D).bounds.center;
			}
		}
		return Vector3.zero;
	}
	public Bounds GetSensorBounds(int sensorId)
	{
		for (int i = 0; i < this.mSensorList.Count; i++)
		{
			T2DModel.SensorInfo sensorInfo = this.mSensorList[i];
			if (sensorInfo.sensorId == sensorId)
			{
				T2DModel.SensorInfo sensorInfo2 = this.mSensorList[i];
				return (sensorInfo2.sensorArea.GetComponent<Collider2D>() as PolygonCollider2D).bounds;
			}
		}
		// A missing sensor yields a Bounds with zero center and zero size.
		return default(Bounds);
	}
	private void OnVoiceStop()
	{
		this.mPlayingVoice = null;
	}
	/// <summary>
	/// StopVoice runs first so that only one voice plays per model at a time.
	/// </summary>
	public void PlayVoice(int vcID)
	{
		this.StopVoice();
		this.mPlayingVoice = MonoSingleton<AudioSys>.Inst.PlayL2DVoice(vcID, new Action(this.OnVoiceStop));
	}
	public void PlayVoice(int vcID, float time, float vol, float pitch)
	{
		this.StopVoice();
		this.mPlayingVoice = MonoSingleton<AudioSys>.Inst.PlayL2DVoice(vcID, time, vol, pitch, new Action(this.OnVoiceStop));
	}
	public void StopVoice()
	{
		if (this.mPlayingVoice != null)
		{
			this.mPlayingVoice.StopSound();
		}
	}
	public void FadeVoice(float endValue, float time)
	{
		if (this.mPlayingVoice != null)
		{
			this.mPlayingVoice.Fade(endValue, time);
		}
	}
	public struct SensorInfo
	{
		public int sensorId;
		public UI_SensorArea sensorArea;
	}
}
