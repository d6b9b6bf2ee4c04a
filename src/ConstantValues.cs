/*
 * Gathers game-wide constants in nested classes by area: pins, ball, player, cameras, input, match
 * flow, scoring, screen layout, dialog texts, logo, replay, menus and frame time limits. Apart
 * from FrameRate, the members are compile-time constants. Inside ConstantValues, the nested names
 * Camera, Input, Screen and Time hide the UnityEngine types of the same names, so the engine ones
 * must be qualified there. Outside it, ConstantValues.Screen is distinct from UnityEngine.Screen.
 */
using UnityEngine;

public class ConstantValues
{
    public const string TitleText = "BOWL";
    public const string VersionText = "0.1.0";

    // オブジェクト管理
    public const string TransferObjectName = "Transfer Objects";
    /// <summary>
    /// Gives "/Transfer Objects"; building it from TransferObjectName keeps the two in step.
    /// </summary>
    public const string TransferObjectTreeName = "/" + TransferObjectName;

    // キャラクター数
    public const int CharactorNumber = 3;

    // 2ピン最大数(プレイヤー数)
    public const int MaxPlayerNumber = 2;

    // モードステージ数
    public const int StageNumber = 3;

    // 最大フレーム数
    public const int MaxFrameNumber = 10;

    // アンジャテ回数
    public const int AngerTouchNumber = 1;

    // ＦＰＳから基準フレームレートを割り出す関数
    public const float BaseFrameRate = 1f / 60f;
    /// <summary>
    /// Dividing by 1/60 multiplies by 60, so FrameRate(2) returns about 120 and FrameRate(0)
    /// returns 0.
    /// </summary>
    public static float FrameRate(int value)
    {
        return value / BaseFrameRate;
    }

    // ステータスの最大数
    public const int StatusMaxValue = 1000;

    // デフォルトキャラクター
    public const int DefaultCharactorIndex = 1;

    public class Pin
    {
        public const float StanbyPosY = -0.01984613f;

        public const float OKDistance = 0.0765f;

        public const float OKRadius = 0.95f;	      // ピンの半径

        public const float FallingVelocityInPins = 0.5f;	  // 他のピンに当たって倒れる速さ

        public const float FallingVelocity = 0.1f;	  // 倒れる時の速さ

        public const float FallingTime = 3f;		// 倒れる時間

        public const float BallImpactVelocity = 1f;       // ボールに当たった場合のピンのＸＺ方向の速さの係数

        public const float BallImpactVelocityY = 3f;      // ボールに当たった場合のピンのＹ方向の速さの係数

        public const float BallImpactVelocityXtoZ = 1f;   // その時の、Ｘ方向とＺ方向の比率の最小

        public const float PinImpactVelocity = 2f;		// ピンに当たった場合のピンのＸＺ方向の速さの係数

        public const float PinImpactVelocityY = 1f;       // ピンに当たった場合のピンのＹ方向の速さの係数

        public const float PinImpactVelocityXtoZ = 1f;    // その時の、Ｘ方向とＺ方向の比率の最小

        public const float GoldAppearance = 0.01f;		// ゴールドピンが出現する確率

        public const float BigVelocity = 3f;		// ビックスコア発生時の速度

        /// <summary>
        /// Holds the same value as BigVelocity.
        /// </summary>
        public const float SmallVelocity = 3f;        // ビックスコア消滅時の速度

        // Strike、Speare判定をするまでの時間
        public const float StrikeSECheckTime = 0.3f;

        public const float MaxAngularVelocity = 20f;      // 角速度の制限

        public const float AngularVelocityYLimit = 1f;    // 角速度で、Ｙを倒す事は出来るが

        public const float HeadVelocity = 10f;		// ピンが座席に飛ぶ時の速度

        public const float HeadPositionY = 0.32f; // ピンが座席に飛ぶ時の位置
    }

    public class Ball
    {
        public const float SpeedRate = 1f;		// 強さ

        public const float GoaledWait = 3f;

        public const float NoGoaledWait = 3.9f;

        public const float NearStopVelocitySqrt = 1f;	// 止まるとみなされる速さ

        public const float ThrowMaxWait = 20f;

        public const float SpeedPower = 30f;		// 勢いの影響量

        // 回転の影響量
        public const float SpinPower = 0.27f;

        // 転がりの影響量
        public const float RollPower = 10f;

        // 空回転の速度と回転速度がどれくらいずれているとき発生するか
        public const float DrySpinMulVelocity = 2f;
        public const float DrySpinMulSpeed = 1.03f;

        // 回転の減衰量
        public const float SpinStopRate = 0.99f;

        // 分身エフェクトの発生間隔
        public const float TwinEffectRate = 67f;

        // 大きいエフェクトが消えた時のチェック
        public const float BigEffectVelocity = 4f;
    }

    /// <summary>
    /// The four ball X positions in the standby region all hold 0.2.
    /// </summary>
    public class Player
    {
        # region "アニメ－ションラインレイヤー"

        public const int BaseAnimationLayer = 5;
        # endregion

        # region "投球"

        // フェード
        public const float ThrowAnimationFade = 0.1f;

        // タッチ
        public const float TouchAnimationFade = 0.1f;

        # endregion - 投球"

        # region "歩く"

        // 補正をかけない所の値
        public const float StepLimitValue = 0.55f;

        # endregion - 歩く"

        # region "待機位置"

        // ビデオダウンロードが完了しているときに、見せ物にならない様にずらしている
        public const float StandbyPosZ = 3.8f;

        // 自分側から見たボールＸ位置
        public const float playerBallPosX = 0.2f;
        // プレイヤー０から見たボールＸ位置
        public const float player0BallPosX = 0.2f;
        // プレイヤー１から見たボールＸ位置
        public const float player1BallPosX = 0.2f;
        // プレイヤー２から見たボールＸ位置
        public const float player2BallPosX = 0.2f;

        # endregion - 待機位置"
    }

    public class Camera
    {
        #region "分割カメラ"

        public const float SplitPlayerPosZ = 1.5f;

        #endregion - 分割カメラ"


        #region "ＵＩ"

        // マイクの点滅の時間
        public const float MicrophoneTime = 0.5f;

        // ゲージのフェード
        public const float GaugeFadeTime = 0.7f;

        // 投球時のＵＩ表示
        public const float ThrowingFadeTime = 1f;

        #endregion - ＵＩ"


        #region "プレイヤーカメラ"

        // プレイヤーカメラのFOV
        public const float BaseFOV = 29;

        // プレイヤーの視野角の最大
        public const float MaxFOV = 80;

        #endregion - プレイヤーカメラ"
    }

    /// <summary>
    /// HoldTime and FastTapTime share the value 0.5.
    /// </summary>
    public class Input
    {
        # region "タッチ"

        // タッチした瞬間を０とし、この時間以上タッチし続けると
        // ホールド（何か押している）と見做す
        public const float HoldTime = 0.5f;
        // タップとの棲み分け
        public const float FastTapTime = 0.5f;
        public const float SwipeMove = 0.005f;

        # endregion - タッチ"

        # region "パワー"

        // パワーゲージの上昇速度係数
        public const float InputPowerGaugeSpeed = 2f;
        // スピンゲージの上昇速度係数
        public const float InputSpinGaugeSpeed = 2f;

        # endregion"

        // マックス値の誤差認識値
        public const float PowerMaxTolerance = 0.98f;
        /// <summary>
        /// Spin counts as maximum within this distance of the centre (0), while power uses a 0.98
        /// threshold.
        /// </summary>
        public const float SpinMaxTolerance = 0.02f;

        // 分身エフェクトのスピンベース値
        public const float TwinEffectValue = 0.08f;
    }

    public class Match
    {
        //デバックモードセット数
        public const int DebugSetNumber = 10;

        // デバックモードフレーム数
        public const int DebugStartFrameNumber = 0;

        #region "リプレイ"
        /// <summary>
        /// ReplayAutoSkipTime and ReactionAutoSkipTime both hold 5.
        /// </summary>
        public const float ReplayAutoSkipTime = 5.0f;
        #endregion

        #region "投球"
        public const float ThrowedWaitTime = 0.5f;
        #endregion

        #region "リアクション"
        public const float ReactionAutoSkipTime = 5f;
        #endregion
    }

    public class Score
    {
        public const int SparePoint = 20;
        public const int StrikePoint = 50;
        public const int GoldPinCoin = 1000;
    }

    public class Screen
    {
        /// <summary>
        /// CamerasScript uses this as the pins camera's viewport width and multiplies it by the
        /// aspect ratio for the height, so at 16:9 the rect is 0.3 × 0.533.
        /// </summary>
        public const float WipeCameraWidth = 0.3f;
    }

    public class MessageBox
    {
        public const string Exit = "ゲームを終了しますか？";
        public const string GoModeSelect = "Back to the mode select?";
        public const string TicketNotEnough = "チケットが足りません";
        public const string CoinNotEnough = "コインが足りません";
        public const string EffectNoMore = "これ以上効果がありません";
        public const string UsePinkPin = "チケットを消費しますか？";
        public const string ExitMatch = "ゲームを終わっても良いですか？";
        public const string ExitMission = "ミッションを終わっても良いですか？\n（チケットはもどりません）";
        /// <summary>
        /// Same text as TicketNotEnough.
        /// </summary>
        public const string NotEnoughPinkPin = "チケットが足りません";
    }

    public class Logo
    {
        /// <summary>
        /// Evaluates to 2.88.
        /// </summary>
        public const float SplashTime = 1f + 1.44f + 0.44f;
        public const float FadeTime = 0.4f;
    }

    public class Replay
    {
        public const float ReplaySpeed = 0.5f;
    }

    public class Menu
    {
        public const float FadeTime = 0.4f;
        public const float StayTime = 0.4f;
        public const float TitleFadeTime = 2.0f;
    }

    public class Time
    {
        /// <summary>
        /// About 0.333; ActionMaximumDeltaTime below is about 0.0333, ten times smaller.
        /// </summary>
        public const float NormalMaximumDeltaTime = 1.0f / 3f;
        public const float ActionMaximumDeltaTime = 1.0f / 30f;
    }
}
