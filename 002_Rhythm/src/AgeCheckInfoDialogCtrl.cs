using System;
using UnityEngine;

//====================================================================================
// 年齢確認ダイアログ
//------------------------------------------------------------------------------------
// 入力された生年月と、その年齢の毎月の購入上限を出して確認する。
// OK / キャンセルを result に残して閉じ、閉じ終わり（スケール 0）は TweenScale の onFinished で
// 持ち主（ShopDialogCtrl.OnFinishedAgeCheckInfo）に伝わる。
//====================================================================================
public class AgeCheckInfoDialogCtrl : MonoBehaviour
{
	public enum RESULT
	{
		NONE = 0,
		OK,
		CANCEL,
	}

	public RESULT result = RESULT.NONE;

	private TweenScale m_scale;

	//====================================================================================
	// 表示開始（birthMonth_ は 0 が 1月）
	//====================================================================================
	public void Begin( int birthYear_, int birthMonth_ )
	{
		if ( m_scale == null )
		{
			m_scale = transform.GetSafeComponent<TweenScale>();
			EventDelegate.Add( m_scale.onFinished, OnFinishedScale );
		}

		result = RESULT.NONE;

		DateTime _now = DateTime.Now;
		int _age = _now.Year - birthYear_;
		if ( _now.Month < birthMonth_ + 1 )
		{
			_age--;
		}
		string _msg = "出生年月：" + birthYear_ + "年" + ( birthMonth_ + 1 ) + "月\n";
		if ( _age < 13 )
		{
			_msg += "未滿13歳，每月使用金額上限為5000円。";
		}
		else if ( _age < 20 )
		{
			_msg += "未滿20歳，每月使用金額上限為20000円。";
		}
		Transform _label = Utility.FindChild( transform, "MsgLabel" );
		if ( _label != null )
		{
			_label.GetSafeComponent<UILabel>().text = _msg;
		}

		gameObject.SetActive( true );
		m_scale.PlayForward();
	}

	public void OnClickOk()
	{
		Close( RESULT.OK );
	}

	public void OnClickCancel()
	{
		Close( RESULT.CANCEL );
	}

	private void Close( RESULT result_ )
	{
		if ( result != RESULT.NONE )
		{
			return;
		}
		result = result_;
		m_scale.PlayReverse();
	}

	public void OnFinishedScale()
	{
		if ( transform.localScale == Vector3.zero )
		{
			gameObject.SetActive( false );
		}
	}
}
