/*
 * Sets the background sprite and music from the current level on wake, and passes any move
 * direction other than none to the bottom board.
 */
using UnityEngine;

public class Background : MonoBehaviour
{
    public MoveDir charMoveDir;
    [SerializeField] private Chipboard bottom;
    public Sprite[] bg;

    SpriteRenderer rd;

    private void Awake()
    {
        rd = GetComponent<SpriteRenderer>();
        // Each sprite covers bg.Length levels, and the result wraps with modulo. With 3 sprites,
        // level 7 gives 7/3 = 2, so the track is bg_3.
        int index = PrefsUtils.CurrentLevel / bg.Length;
        index = index % bg.Length;
        rd.sprite = bg[index];
        SoundManager.Instance.PauseMusic();
        SoundManager.Instance.PlayMusic("bg_"+(index+1), 0, 1);
        if (charMoveDir != MoveDir.none)
        {
            bottom.charMoveDir = charMoveDir;
        }
    }
}
