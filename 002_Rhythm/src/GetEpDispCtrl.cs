/*
 * Shows a gained-points number one digit per label, colouring labelList[0] and the digit labels,
 * and destroys itself when OnFinishedWait is called.
 */
using UnityEngine;

public class GetEpDispCtrl : MonoBehaviour
{
	public UILabel[] labelList;

	public void OnFinishedWait()
	{
		GameObject.Destroy( this.gameObject );
	}

	public void Setting( int epNum_, Color color_ )
	{
		int nowDigit = 1;
		int digit = 1;
		// For 305 this loop ends with nowDigit 3 and digit 100; the next loop writes 3, 0 and 5
		// into labels 1 to 3 and empties any later labels.
		for ( int tmNum = epNum_; ; ) {
			tmNum /= 10;
			if ( tmNum > 0 ) {
				++nowDigit;
				digit *= 10;
			}
			else {
				break;
			}
		}
		labelList[ 0 ].color = color_;
		for ( int num = epNum_, i = 0; i < labelList.Length - 1; ++ i ) {
			if ( i < nowDigit ) {
				labelList[ 1 + i ].text = ( num / digit ).ToString();
				labelList[ 1 + i ].color = color_;
			}
			else {
				labelList[ 1 + i ].text = string.Empty;
			}

			if ( digit > 0 ) {
				num %= digit;
				digit /= 10;
			}
		}

		this.gameObject.SetActive( true );
	}
}
