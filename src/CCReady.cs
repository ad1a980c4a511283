/*
 * Keeps a ready flag that ToggleReady flips and drives the character animator from it.
 * _isAnimating makes StartPlayback and Stop run only when the flag changes, not every frame.
 */
using UnityEngine;

public class CCReady : MonoBehaviour 
{
	[SerializeField]
	private Animator _characterAnimator;

    private bool _isReady;
    private bool _isAnimating;

    public bool IsReady
    {
        get { return _isReady; }
    }

    void Start () 
	{
		
	}
	
	void Update () 
	{
        if (_isReady == true && _isAnimating == false)
        {
            _isAnimating = true;
            _characterAnimator.StartPlayback();
        }

        else if (_isReady == false && _isAnimating == true)
        {
            _isAnimating = false;
            _characterAnimator.Stop();
        }
    }

    public void ToggleReady()
    {
        _isReady = !_isReady;
    }
}
