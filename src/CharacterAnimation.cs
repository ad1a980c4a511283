using UnityEngine;

public class CharacterAnimation : MonoBehaviour {

	private float _velocity;
	[SerializeField]
	private Animator _anim; //this is the animator that we switch between run/idle/pickup/ect based off integer values in the animator
            
    public Animator ActiveAnimator //we can easily set an animator publicly for whatever animator we have for say a special attack
    {
        get { return _anim; }
        set { _anim = value; }
    }

    void Start() 
	{
		
	}
	

	void Update () 
	{
		CharacterController ca = GetComponent<CharacterController>();

		// The clip maps the 0 to 7.5 speed range onto the animator's 0 to 1 "speed" parameter, so
		// 3.75 gives 0.5 and anything faster stays at 1.
		_velocity = ca.velocity.magnitude;

		//speed parameter value only ever goes between 0 - 1, so we ensure it here between 0 and 1
		_anim.SetFloat("speed", Mathf.Clamp(_velocity / 7.5f, 0f, 1f));

        //this allows the animations to blend a bit when transitioning between them. A fixed value works best here
        _anim.speed = Mathf.Clamp(_velocity / 10, 0.1f, 1); 
	}
}
