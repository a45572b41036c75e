/*
 * Drives a Light as random lightning: strikes come at random intervals, and each strike has one or
 * more flashes that start at a fixed intensity and fade linearly until the light is switched off.
 * Awake schedules the first strike. Update then moves between three states: a flash in progress, a
 * cooldown between flashes, and waiting for the next strike time. StartLightning reads the flash
 * length that GenerateLightning set. Exceptions are caught and their stack traces passed to
 * FeatureManager.handleException.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class Lightning : MonoBehaviour
{
	public float MinLightningTimeDistance = 5f;

	public float MaxLightningTimeDistance = 25f;

	public float MinLightningFlashLength = 0.2f;

	public float MaxLightningFlashLength = 0.8f;

	public int MaxLightningFlashes = 2;

	public float MinFlashTimeDistance = 0.3f;

	public float MaxFlashTimeDistance = 0.6f;

	public float FlashStartIntensity = 1.5f;

	public List<AudioClip> LightningSounds;

	private float lastTime;

	private float CurrentFlashLength;

	private float NextLightningTime;

	private int NextLightningFlashes;

	private float NextLightningLength;

	private float FlashCooldown;

	private float FlashIntensityStep;

	private void Start()
	{
	}

	private void Awake()
	{
		try
		{
			this.GenerateLightning();
		}
		catch (Exception ex)
		{
			FeatureManager.handleException(ex.StackTrace.ToString());
		}
	}

	public void GenerateLightning()
	{
		this.NextLightningTime = Random.Range(this.MinLightningTimeDistance, this.MaxLightningTimeDistance) + Time.time;
		this.NextLightningLength = Random.Range(this.MinLightningFlashLength, this.MaxLightningFlashLength);
		// Integer Random.Range excludes its upper bound, so with MaxLightningFlashes 2 a strike
		// has 1 or 2 flashes.
		this.NextLightningFlashes = Random.Range(1, this.MaxLightningFlashes + 1);
	}

	private void Update()
	{
		try
		{
			if (base.GetComponent<Light>().enabled)
			{
				this.CurrentFlashLength += Time.deltaTime;
				if (this.CurrentFlashLength >= this.NextLightningLength)
				{
					this.CurrentFlashLength = 0f;
					base.GetComponent<Light>().enabled = false;
					this.NextLightningFlashes--;
					if (this.NextLightningFlashes == 0)
					{
						this.GenerateLightning();
					}
					else
					{
						this.FlashCooldown = Random.Range(this.MinFlashTimeDistance, this.MaxFlashTimeDistance);
					}
				}
				else
				{
					base.GetComponent<Light>().intensity -= this.FlashIntensityStep * Time.deltaTime;
				}
			}
			else if (this.FlashCooldown > 0f)
			{
				this.FlashCooldown -= Time.deltaTime;
				if (this.FlashCooldown <= 0f)
				{
					this.StartLightning();
				}
			}
			else if (Time.time >= this.NextLightningTime)
			{
				this.StartLightning();
			}
		}
		catch (Exception ex)
		{
			FeatureManager.handleException(ex.StackTrace.ToString());
		}
	}

	private void StartLightning()
	{
		// The fade reaches zero when the flash ends: start 1.5 over a 0.5 s flash gives a step of
		// 3 per second, so intensity is 0.75 after 0.25 s.
		this.FlashIntensityStep = this.FlashStartIntensity / this.NextLightningLength;
		base.GetComponent<Light>().intensity = this.FlashStartIntensity;
		base.GetComponent<Light>().enabled = true;
		if (this.LightningSounds != null && this.LightningSounds.Count > 0)
		{
			AudioSource.PlayClipAtPoint(this.LightningSounds[Random.Range(0, this.LightningSounds.Count)], Camera.main.transform.position);
		}
	}
}
