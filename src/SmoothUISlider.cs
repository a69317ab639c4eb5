using UnityEngine;
using System.Linq;

[RequireComponent(typeof(UISlider))]
public class SmoothUISlider : MonoBehaviour {

	[SerializeField] private float sliderTime = 2f;
	[SerializeField] private float minimumTime = 1f;
	private float mSliderValue;
	public float previousSliderValue;
	private float mSliderTween;
	private UISlider _slider;
	[SerializeField] private GoEaseType easeType;
	[SerializeField] private SliderParticleEffect sliderParticleEffect;

	[SerializeField] private bool test;
	private float testValue = .5f;

	private int maxUpTimes;
	private GameObject sendMaxUpCallBackTo;
	private GoTweenChain chain;

	[SerializeField] private bool debug;

	public float sliderValue
	{
		get{ return mSliderValue; }
		set
		{
			mSliderValue = value;
			StartSlider();
		}
	}
	
	public float sliderTween
	{
		get{ return mSliderTween; }
		set
		{
			mSliderTween = value;
		}
	}

	private UISlider slider
	{
		get
		{
			if(null == _slider)
				_slider = GetComponent<UISlider>();
			return _slider;
		}
	}

	public void SetSliderValue( float toValue, int maxUpTimes = 0, GameObject sendMaxUpCallBackTo = null )
	{
		this.maxUpTimes = maxUpTimes;
		if( sendMaxUpCallBackTo != null )
		{
			this.sendMaxUpCallBackTo = sendMaxUpCallBackTo;
		}
		sliderValue = toValue;
	}

	private void StartSlider()
	{
		if (gameObject.activeInHierarchy == false)
		{
			SetSlider(mSliderValue);
		}
		// start slider up
		else if ( mSliderValue > previousSliderValue || maxUpTimes > 0 )
		{
			StartTweeningSlider(mSliderValue);
		}
		else if( mSliderValue <= previousSliderValue || maxUpTimes == 0 )
		{
			// start slider down
			SetSlider(mSliderValue);
		}
	}

	void StartTweeningSlider( float toValue )
	{
		if(debug) UnityEngine.Debug.LogError("StartTweeningSlider ---------> slider up (toValue: " + toValue + ", maxUpTimes: " + maxUpTimes + ")");

		float time = Mathf.Max( (Mathf.Abs(1-sliderValue) * sliderTime), minimumTime );

		// kill off old chain
		if( chain != null )
			chain.destroy();

		// create slider up and set chain
		chain = new GoTweenChain();
		GoTweenConfig tween = new GoTweenConfig()
			.floatProp("sliderTween", 1, false)
				.setEaseType(easeType)
					.onBegin(delegate(AbstractGoTween sliderBegin)
					{
					    sliderParticleEffect.StartEffect();
					})
						.onUpdate(delegate(AbstractGoTween sliderUpdate)
						{
							UpdateTweeningSlider();
						})
							.onComplete(delegate( AbstractGoTween complete )
			{
				OnMaxUpReached();
			});

		// add any slider ups we need
		for( int i=0; i<maxUpTimes; i++ )
		{
			GoTween tweener = new GoTween(this, time, tween);

			// first we will have to blaze through the whole thing but we only want to ever need that the first time
			// after we want it to go back to normal speed
			time = sliderTime;

			// add the slider up to our chain
			chain.append(tweener);
		}

		// create slider final slider up
		time = Mathf.Max( (Mathf.Abs(toValue - previousSliderValue) * sliderTime), minimumTime );
		GoTweenConfig finalTween = new GoTweenConfig()
			.floatProp("sliderTween", toValue, false)
				.setEaseType(easeType)
					.onBegin(delegate(AbstractGoTween sliderBegin)
					{
					    sliderParticleEffect.StartEffect();
					})
						.onUpdate(delegate(AbstractGoTween sliderUpdate)
						{
							UpdateTweeningSlider();
						});
		GoTween finalTweener = new GoTween(this, time, finalTween);

		// append final slider to the end of our chain
		chain.append(finalTweener);

		// add final complete and start chain
		chain.setOnCompleteHandler(delegate(AbstractGoTween complete) 
		{
			OnTweenComplete();
		});
		chain.autoRemoveOnComplete = true;
		chain.play();

		// clear max up value
		maxUpTimes = 0;
	}

	void OnDisable()
	{
		Go.killAllTweensWithTarget(this);
		if( chain != null )
			chain.destroy();
	}

	void UpdateTweeningSlider()
	{
		slider.sliderValue = Mathf.Max( mSliderTween, .01f );
	}

	public void SetSlider( float val )
	{

		slider.sliderValue = Mathf.Max( val, .01f );

		sliderParticleEffect.StopEffect();

		mSliderTween = val;
		previousSliderValue = val;
	}
	
	void OnTweenComplete()
	{
		if( gameObject == null )
		{
			UnityEngine.Debug.LogError( "Avoiding null in SmoothUISlider. :)" );		// never produces error
			return;
		}

		if( debug ) UnityEngine.Debug.LogError( "OnTweenComplete - final tween complete... mSliderValue: " + mSliderTween + " / " + mSliderValue + "\n" + 
		              NGUITools.GetHierarchy(gameObject) );

		// done with the tween, finish at actual number
		SetSlider( mSliderValue );

		// optionally send message
		if( sendMaxUpCallBackTo != null && sendMaxUpCallBackTo != gameObject && sendMaxUpCallBackTo.activeInHierarchy )
		{
			sendMaxUpCallBackTo.SendMessage( "OnProgressTweenComplete" );
		}
	}

	void OnMaxUpReached()
	{
		if( debug ) UnityEngine.Debug.LogError("OnMaxUpReached!");

		// optionally send message
		if( sendMaxUpCallBackTo != null && sendMaxUpCallBackTo != gameObject && sendMaxUpCallBackTo.activeInHierarchy )
		{
			sendMaxUpCallBackTo.SendMessage("OnMaxUpReached");
		}

		sliderParticleEffect.StopEffect();

		mSliderTween = 0;
		sliderTween = 0;
		previousSliderValue = 0;
	}

}
