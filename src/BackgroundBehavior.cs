/*
 * Keeps a background sprite just inside the camera's far clip plane and scaled to fill the view.
 * Awake caches the camera and GameData and sets the depth offset. Update then, per the serialized
 * flags, rescales when the field of view changes and repositions every frame.
 */
using UnityEngine;

public class BackgroundBehavior : MonoBehaviour
{
    private float zOffset = 1000;

	[SerializeField] private bool resize;
    [SerializeField] private bool follow;

    private GameData gameData;

    Transform _transform;
    SpriteRenderer _spriteRenderer;
    Transform camTransform;
    Camera mainCam;
    float processedFov;

    void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _transform = GetComponent<Transform>();
        mainCam = Camera.main;
        camTransform = mainCam.GetComponent<Transform>();
        // Replaces the 1000 default so the sprite sits 10 units inside the far plane; a
        // farClipPlane of 1000 gives 990.
        zOffset = mainCam.farClipPlane - 10;
        gameData = FindObjectOfType<GameData>();
    }

    public void ChangeBackground(Sprite sprite)
	{
        _spriteRenderer.sprite = sprite;
    }

    public void Recolor()
	{
        _spriteRenderer.material = gameData.CurrentBackgroundMaterial;
    }

    void Update()
    {
        if (resize) Resize();
        if (follow) FollowCam();
    }

    public void Resize()
    {
        // processedFov starts at 0, so the first check runs unless the FOV is 0; a screen size
        // change alone doesn't rescale.
        if (processedFov != mainCam.fieldOfView)
        {
            var height = mainCam.fieldOfView * 2 * (zOffset / 100);
            var width = (height / Screen.height * Screen.width);

            _transform.localScale = new Vector3(width / _spriteRenderer.sprite.bounds.size.x,
                                                height / _spriteRenderer.sprite.bounds.size.y,
                                                1);

            processedFov = mainCam.fieldOfView;
        }
    }

    public void FollowCam()
    {
        // Offsets along world +Z, not along the camera's forward.
        _transform.position = camTransform.position + Vector3.forward * zOffset;
    }
}
