using System;
using UnityEngine;

//====================================================================================
// 購入前の年齢入力ダイアログ
//------------------------------------------------------------------------------------
// 有効になると開き、生年月を選ぶ。決定で isAgeSet が true、閉じるボタンでは false のまま
// 閉じる（購入は取り消しになる）。閉じ終わり（スケール 0）は TweenScale の onFinished で
// 持ち主（ShopDialogCtrl.OnFinishedAgeCheck）に伝わる。
//====================================================================================
public class AgeCheckDialog2Ctrl : MonoBehaviour
{
	private const int YEAR_MIN = 1900;
	private const int YEAR_DEFAULT = 2000;

	public bool isAgeSet = false;
	public int birthYear = YEAR_DEFAULT;	// 西暦
	public int birthMonth = 0;				// 0 が 1月

	private TweenScale m_scale;
	private bool m_isClose = false;

	private void Awake()
	{
		m_scale = transform.GetSafeComponent<TweenScale>();
		EventDelegate.Add( m_scale.onFinished, OnFinishedScale );
	}

	private void OnEnable()
	{
		isAgeSet = false;
		m_isClose = false;
		RenewLabel();
		m_scale.PlayForward();
	}

//--------------------------------------------- ボタン

	public void OnClickYearUp()
	{
		birthYear = Mathf.Min( birthYear + 1, DateTime.Now.Year );
		RenewLabel();
	}
	public void OnClickYearDown()
	{
		birthYear = Mathf.Max( birthYear - 1, YEAR_MIN );
		RenewLabel();
	}
	public void OnClickMonthUp()
	{
		birthMonth = ( birthMonth + 1 ) % 12;
		RenewLabel();
	}
	public void OnClickMonthDown()
	{
		birthMonth = ( birthMonth + 11 ) % 12;
		RenewLabel();
	}

	public void OnClickDecide()
	{
		if ( m_isClose )
		{
			return;
		}
		isAgeSet = true;
		Close();
	}

	public void OnClickClose()
	{
		if ( m_isClose )
		{
			return;
		}
		isAgeSet = false;
		Close();
	}

	private void Close()
	{
		m_isClose = true;
		m_scale.PlayReverse();
	}

	public void OnFinishedScale()
	{
		if ( transform.localScale == Vector3.zero )
		{
			gameObject.SetActive( false );
		}
	}

	private void RenewLabel()
	{
		Transform _year = Utility.FindChild( transform, "YearLabel" );
		if ( _year != null )
		{
			_year.GetSafeComponent<UILabel>().text = birthYear.ToString();
		}
		Transform _month = Utility.FindChild( transform, "MonthLabel" );
		if ( _month != null )
		{
			_month.GetSafeComponent<UILabel>().text = ( birthMonth + 1 ).ToString();
		}
	}
}
