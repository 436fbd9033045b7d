/*
 * Holds the game on a tap-to-play screen until the first click or touch, then shows the game
 * elements and hides the end screen. Every frame it checks whether the bubble or player has been
 * destroyed. The gameOver flag makes sure the end UI and button are shown only once.
 */
using UnityEngine;

public class TapToPlay : MonoBehaviour
{
    [Header("UI Elements")]
    public GameObject tapToPlayUI;
    public GameObject gameElements;
    public GameObject buttom;
    public GameObject endUI;

    [Header("Game References")]
    public GameObject bubble;
    public GameObject player;

    public BubbleExpand bubbleExpand;

    private bool gameStarted = false;
    private bool gameOver = false;

    void Start()
    {
        gameOver = false;
         player.transform.position = Vector3.zero;
        // แสดงหน้าจอ Tap to Play ตอนเริ่ม
        if (tapToPlayUI != null)
            tapToPlayUI.SetActive(true);

        // ซ่อนองค์ประกอบเกม
        if (gameElements != null)
            gameElements.SetActive(false);
        
        if (buttom != null)
            buttom.SetActive(false);
    }

    void Update()
    {
        // เมื่อแตะหน้าจอ เริ่มเกม
        if (!gameStarted && IsScreenTapped())
        {
            StartGame();
            player.transform.localPosition = Vector3.zero;
        }

        // ตรวจสอบว่า Bubble หาย => แสดง endUI
        CheckGameOver();
    }

    bool IsScreenTapped()
    {
        return Input.GetMouseButtonDown(0) || Input.touchCount > 0;
    }

    void StartGame()
    {
        gameStarted = true;
        
        // ซ่อนหน้าจอ Tap to Play
        if (tapToPlayUI != null)
            tapToPlayUI.SetActive(false);

        // แสดงองค์ประกอบเกม
        if (gameElements != null)
        {
            gameElements.SetActive(true);
            // Calls BubbleExpand's Start directly, after its parent elements have been activated.
            bubbleExpand.Start();
        }
        endUI.SetActive(false);

        Debug.Log("🎮 Game Started!");
    }

    // ✅ เช็คว่า Bubble หาย => แสดง endUI
    void CheckGameOver()
    {
        if (!gameOver)
        {
            // Unity makes destroyed objects compare equal to null, so destroying either object
            // triggers game over.
            if (bubble == null || player == null)
            {
                gameOver = true;
                if (buttom != null)
                    buttom.SetActive(true);

                if (endUI != null)
                    endUI.SetActive(true);

                Debug.Log("❌ Game Over! Bubble หรือ Player ถูกทำลาย.");
            }
        }
    }
}
