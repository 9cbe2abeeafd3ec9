/*
 * Plays configured clips on hover, press and click through an AudioSource it adds to its own
 * GameObject. mStarted and mHighlighted let a re-enabled button replay hover if the pointer was
 * over it.
 */
using UnityEngine;

public class UIButtonSound : MonoBehaviour
{
    private bool mStarted;
    private bool mHighlighted;

    [SerializeField] private AudioClip _onClick;
    [SerializeField] private AudioClip _onHover;
    [SerializeField] private AudioClip _onPress;

    private AudioSource _audioSource;

    void Awake()
    {
        _audioSource = gameObject.AddComponent<AudioSource>();
    }

    void Start()
    {
        mStarted = true;
    }

    void OnEnable()
    {
        // mStarted skips the first OnEnable, which Unity runs before Start.
        if (mStarted && mHighlighted)
            OnHover(UICamera.IsHighlighted(gameObject));
    }

    void OnHover(bool isOver)
    {
        if (enabled)
        {
            if (isOver && _onHover != null)
                Send(_onHover);
            mHighlighted = isOver;
        }
    }

    void OnPress(bool isPressed)
    {
        if (enabled && isPressed && _onPress != null)
            Send(_onPress);
    }

	void OnClick()
    {
        if (_onClick != null)
			Send(_onClick);
    }

    void Send(AudioClip clip)
    {
        // A single shared source is used, so a new clip cuts off the one already playing.
        _audioSource.clip = clip;
        _audioSource.Play();
    }
}
