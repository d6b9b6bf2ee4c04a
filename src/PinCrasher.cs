/*
 * A marker component that only records a ball object, hidden from the Inspector.
 */
using UnityEngine;

/**
 * ボールの横を一緒に走るピンクラッシャー.
 * PinScriptはこれに当たったピンをballObjectの速度で飛ばす.
 */
public class PinCrasher : MonoBehaviour
{
	[HideInInspector]
	public GameObject ballObject;	///< 追従しているボール(BallScriptがセットする).
}
