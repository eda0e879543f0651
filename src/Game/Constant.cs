/*
 * Shared names for layers, tags, effects, materials and boss animation states. The layer numbers
 * are looked up from the layer names once, when the class is first used. LayerMask.NameToLayer
 * gives -1 for a name that is not defined in the project's layer settings.
 */
using UnityEngine;

namespace Game
{
	public class Constant
	{
		public const string PLAYER_CORE = "Player_Core";
		public const string PLAYER_CELL = "Player_shell";
		public const string PLAYER_WAVE = "Player_Wave";
		public const string PLAYER_CATCH = "Catch";

		public const string ENEMY_CORE = "Enemy_Core";
		public const string ENEMY_CELL = "Enemy_shell";
		public const string FREE_CELL = "shell";

		public const string BOSS_CORE = "Boss_inner";

		/// <summary>
		/// Tags are compared directly with GameObject.tag, while the layer names are turned into
		/// numbers below.
		/// </summary>
		public const string TAG_DANGER = "Wall_Danger";
		public const string TAG_BULLET = "Scene_bullet";

		public const string EFFECT_PATH = "Effect/";

		public const string MAT_PATH = "Materials/";
		public const string MAT_P_CELL = "player_shell";
		public const string MAT_F_CELL = "free_shell";

		public const string EFF_P_DIE = "core_die";
		public const string EFF_P_SMALL_WAVE = "core_waveSmall";
		public const string EFF_P_BIG_WAVE = "core_wave";
		public const string EFF_P_DESTROY = "destroy";
		public const string EFF_P_EAT = "cure";
		public const string EFF_P_BIG_READY = "fullPower";

		/// <summary>
		/// State names the boss passes to Animator.Play.
		/// </summary>
		public const string ANIM_B_EASY1 = "boss_outAtk01";
		public const string ANIM_B_EASY2 = "boss_outAtk02";
		public const string ANIM_B_HARD = "boss_inAtk02";

		public const string SCENE_NAME = "1";

		public const float DEFAULT_Y = 100000;

		/// <summary>
		/// Static fields rather than const, because NameToLayer runs at runtime.
		/// </summary>
		public static int LAYER_P_CORE = LayerMask.NameToLayer(PLAYER_CORE);
		public static int LAYER_P_CELL = LayerMask.NameToLayer(PLAYER_CELL);
		public static int LAYER_P_WAVE = LayerMask.NameToLayer(PLAYER_WAVE);
		public static int LAYER_P_CATCH = LayerMask.NameToLayer(PLAYER_CATCH);

		public static int LAYER_E_CORE = LayerMask.NameToLayer(ENEMY_CORE);
		public static int LAYER_E_CELL = LayerMask.NameToLayer(ENEMY_CELL);
		public static int LAYER_F_CELL = LayerMask.NameToLayer(FREE_CELL);

		public static int LAYER_B_CORE = LayerMask.NameToLayer(BOSS_CORE);


	}
}
