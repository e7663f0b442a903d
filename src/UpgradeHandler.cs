/*
 * Starts a timed ball or paddle power-up by writing its duration into both the countdown and
 * maximum timer fields on the UI manager. It then enables the matching flag on the ball script and
 * shows the icon on that power-up's cooldown background. Both paths finish by having the ball
 * script spawn a UI emitter at that background's position.
 */
using UnityEngine;

public static class UpgradeHandler {
	public static void BallPowerUp(float maxTime, string powerUp, Sprite powerUpIcon) {

			Singleton<Game_Manager_Script>.instance.UI_Mngr_Script.ballpowerUpTimer = maxTime;
			Singleton<Game_Manager_Script>.instance.UI_Mngr_Script.maxBallTimer = maxTime;
			Singleton<Game_Manager_Script>.instance.ballScript.ballPowerEnable = true;
			// Only ball power-ups store a type string; the paddle path sets just its enable flag.
			Singleton<Game_Manager_Script>.instance.ballScript.powerUpType = powerUp;
		Game_Assets.bpcoolDownBG.sprite = powerUpIcon;
			SpawnEmitter(Game_Assets.bpcoolDownBG.transform);
	}

	public static void PaddlePowerUp(float maxTime, Sprite powerUpIcon) {
			Singleton<Game_Manager_Script>.instance.UI_Mngr_Script.paddlepowerUpTimer = maxTime;
			Singleton<Game_Manager_Script>.instance.UI_Mngr_Script.maxPaddleTimer = maxTime;
			Singleton<Game_Manager_Script>.instance.ballScript.paddlePowerEnable = true;
		Game_Assets.ppcoolDownBG.sprite = powerUpIcon;
			SpawnEmitter(Game_Assets.ppcoolDownBG.transform);
	}

	static void SpawnEmitter(Transform t) {
		Singleton<Game_Manager_Script>.instance.ballScript.SpawnEmitterUI(t.position);
	}
}
