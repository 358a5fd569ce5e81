/*
 * Round-trips the fixed string "TestString" through YmGameLib.Encryption when the object wakes. It
 * logs the plaintext, the ciphertext length, the ciphertext bytes and the decrypted result, with
 * three end-of-frame waits before each step.
 */
using System.Collections;
using UnityEngine;

public class EncryptionTestBaseMain : SystemCtrlBase
{

	private void Awake()
	{
		StartCoroutine(Encryption());
	}
    
	private IEnumerator Encryption() {
		yield return new WaitForEndOfFrame();

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		string _test = "TestString";
        Debug.Log(_test);
        byte[] _encrypt = YmGameLib.Encryption.EncryptString( _test );
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        Debug.Log("size = " + _encrypt.Length);
        string _disp = string.Empty;
        // Bytes are appended as decimal numbers with no separator, so bytes 1, 23 and 4 log as
        // "1234", and the log cannot be split back into single bytes.
        for( int i = 0; i < _encrypt.Length; ++i ){
            _disp += _encrypt[i];
        }
        Debug.Log(_disp);
        string _decrypt = YmGameLib.Encryption.DecryptString( _encrypt );
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        Debug.Log(_decrypt);
    }
}
