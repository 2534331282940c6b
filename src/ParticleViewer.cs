/*
 * Lists every prefab found recursively under the Effect resources folder at start as buttons in a
 * scrollable on-screen panel, and plays the effect with the clicked name at the EffPos object.
 */
using System.IO;
using UnityEngine;

public class ParticleViewer : MonoBehaviour
{
	Vector2 mScroll;
	GameObject mEffPosObj;
	string[] mFileEntries;
	
	void Start()
	{
		mFileEntries = Directory.GetFiles( Application.dataPath + "/Resources/Assets/resource/Effect", "*.prefab", SearchOption.AllDirectories );
		mEffPosObj = GameObject.Find( "MainUI/Root/AspectRoot/Root2D/2DCamera/EffPos" );
	}

	void OnGUI()
	{
		GUILayout.BeginArea( new Rect( 10, 10, 350, 500 ) );
		mScroll = GUILayout.BeginScrollView( mScroll );
		
		for ( int n = 0; n < mFileEntries.Length; ++n )
		{
			// The button label is also the name passed to EffectManager, so a prefab's file name
			// must match its effect name.
			string _button = Path.GetFileNameWithoutExtension( mFileEntries[n] );
			
			if ( GUILayout.Button( _button ) )
			{
				EffectManager.PlayEftEx( _button, mEffPosObj, 0.0f, 0.0f );
			}
		}
		
		GUILayout.EndScrollView();
		GUILayout.EndArea();
	}
}
