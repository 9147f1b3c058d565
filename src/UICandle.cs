using UnityEngine;
using DALTETECApp;
using DALTETEC.Core;

	[RequireComponent(typeof(UIDecoration))]
	[AddComponentMenu("UI/UICandle")]
	public class UICandle : MonoBehaviour 
	{
		protected SpriteRenderer flame;
		
		//***********************	
		//	BUILT-IN CALLBACKS
		//***********************
		void OnEnable() {
			// The flame is looked up again and hidden each time the candle is enabled, so reused
			// candles start unlit.
			flame = transform.FindChild ("flame").gameObject.GetComponent<SpriteRenderer> ();
			flame.gameObject.SetActive (false);
		}// End of OnEnable.
		
		//**************
		//Draws the flame with the sorting order of the candle
		void OnSpawn(UIDecorationPool.SpawnData data) {
			SpriteRenderer candle = gameObject.GetComponent<SpriteRenderer>();
			// The flame copies the candle's sorting order, set when it spawns, so it is drawn at
			// the same depth.
			flame.sortingOrder = candle.sortingOrder;
		}// End of OnSpawn.

		//***************
		// Turn on the candle
		void OnConfirmCookLab() {
			flame.gameObject.SetActive(true);
		}// End of OnConfirmCookLab.
	}// End of UICandle.
