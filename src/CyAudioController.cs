/*
 * Keeps at most one background music handle from ACSoundMgr and switches it by clip id, fading the
 * old track out while the new one fades in. The public play methods may be called at any time, and
 * ChangeBgm decides whether a request restarts the track. Update counts seconds since the last
 * change for as long as a handle exists.
 */
using UnityEngine;




//気をつけること：
//
//・サウンドは、AudioSourceパーツを使用しないで、あくまでここで一括管理する
//・サウンドの再生、停止は、特定のAudioClip、AudioSourceパーツに対して指示するのではなく、
//・AudioClipをnameで指定して、再生、停止をさせる
//





/// <summary>
/// オーディオを管理します。
/// 
/// サウンドの再生、停止は、特定のAudioClip、AudioSourceパーツに対して指示するのではなく、
/// AudioClipをnameで指定して、再生、停止をさせます。
/// 
/// BGM再生停止依頼：
/// 　さらに、BGMの再生、停止は、不要なときはコードを呼ばないのではなく、いつでも
/// 　呼んでよいようにし、不要か不要でないかの判断はこのクラスが行います。
/// </summary>
public class CyAudioController : Uzu.BaseBehaviour
{
	private const float FADE_TIME = 0.5f; //フェードにかける時間
	private const float FADE_TIME_SAME_CLIP = 0.1f; //フェードにかける時間さらに短く：同じ曲を再選択したとき



	private ACAudioSourceHandle _currentBgm; //引数を指定してチェンジ時、現在のBGM ※再生すれば必ず何か一つが設定されているので、はじめは何も設定していないことを知らせるための余計なpublic変数は必要ない

	private string _currentBgmClipId; //引数を指定してチェンジ時、同じかチェックする用

	private float _bgmElapsedTime; //チェンジ時、リセットして再び加算




	/// <summary>
	/// BGMを設定します。
	/// </summary>
	public void PlayMenuBgm()
	{
		ChangeBgm("Menu", false);
	}

	public void PlayGameOverBgm()
	{
		ChangeBgm("GameOver", true);
	}

	public void PlayLevelBgm()
	{
		CyLevelController lc = CyMain.LevelController;

		string id = lc.CurrentLevelHeader.bgmClipId;
		ChangeBgm(id);

		// The level track always restarts and then jumps to the level's start time, but the
		// elapsed counter still starts from zero.
		float startTime = lc.GetBgmStartTime();
		ACSoundMgr.SetSoundSourceTime(_currentBgm, startTime);
	}
	
	public float BgmElapsedTime
	{
		get
		{
			return _bgmElapsedTime;
		}
	}

	
	
	public void SetCurrentBgmPitch(float pitch)
	{
		if(_currentBgm != null)
		{
			ACSoundMgr.SetSoundSourcePitch(_currentBgm, pitch);
		}
	}


	public float GetCurrentBgmPitch()
	{
		if(_currentBgm != null)
		{
			return ACSoundMgr.GetSoundSourcePitch(_currentBgm);
		}
		// Zero means no track has been started yet.
		return 0.0f;
	}
	
	
	
	
	
	


	

	/// <summary>
	/// 現在のBGMが存在するか調べます。
	/// </summary>
	/// <returns>現在のBGMが有効なら true</returns>
	private bool IsCurrentBgmActive()
	{
		return ((_currentBgm != null) && (_currentBgm.IsValid));
	}


	


	/// <summary>
	/// BGMを変更します。
	/// </summary>
	/// <param name="clipId">BGM の id 名</param>
	/// <param name="forceRestart">同じ BGM 名を設定しようとしたときにも強制的に変更するかどうか</param>
	private void ChangeBgm(string clipId, bool forceRestart = true)
	{
		// With forceRestart false, asking again for the playing id changes nothing, so menu
		// screens can call PlayMenuBgm repeatedly without restarting it.
		if (!forceRestart && clipId == _currentBgmClipId) { return; }



		//フェードタイム
		float fadeTime = FADE_TIME;
		// A forced restart of the same clip uses the shorter 0.1 second fade instead of 0.5.
		if(clipId == _currentBgmClipId)
		{
			fadeTime = FADE_TIME_SAME_CLIP;
		}
		

		//まず止める
		if (IsCurrentBgmActive())
		{
			ACSoundMgr.StopSoundSource(_currentBgm, fadeTime);
		}

		
		//今度は再生
		_currentBgm = ACSoundMgr.PlaySoundClip(clipId, true, fadeTime);
		
		
		//改めて管理しておく、（再生、停止に必要な情報を設定）
		_currentBgmClipId = clipId;

		//再生時間
		_bgmElapsedTime = 0.0f;
	}
	
	
	
	private void Update()
	{
		//再生時間
		if (_currentBgm != null)
		{
			_bgmElapsedTime += Time.deltaTime;
		}
		else
		{
			_bgmElapsedTime = 0;
		}
	}
}
