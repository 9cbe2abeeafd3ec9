/*
 * Defines the timed power-up base and the floating pickup that grants one. PowerUpCollider holds
 * one randomly chosen PowerUp instance and bobs and spins while enabled. On trigger it calls
 * OnHit, hides itself and rolls the next type. OnHit adds the instance to
 * PowerUpManager.RunningPowerUps and hands its CR_Run enumerator to BCManager.Begin, with OnEnd
 * and OnForcedEnd as callbacks. Both callbacks run Undo and remove the instance from the list.
 */
using System.Collections;
using System;
using UnityEngine;

public abstract class PowerUp
{
    public Color Color { get; private set; }
    public Texture Tex { get; private set; }
    protected BCAdvanced bcPowerupTimer;
    private readonly ParticleSystem _particleSystem;
    
    protected PowerUp(Color color, int texId)
    {
        Color = color;
        // texId indexes both Textures and ParticleSystems, so each subclass's id must be valid in
        // both arrays. The particle system is shared by every instance with that id.
        Tex = AlrorioSingleton<PowerUpManager>.I.Textures[texId];
        _particleSystem = AlrorioSingleton<PowerUpManager>.I.ParticleSystems[texId];
        _particleSystem.startColor = Color;
    }

    private void OnForcedEnd()
    {
        Debug.Log("Force End");
        OnEnd();
    }

    private void OnEnd()
    {
        Debug.Log("Powerup End: " + GetType());
        _particleSystem.enableEmission = false;
        Undo();
        AlrorioSingleton<PowerUpManager>.I.RunningPowerUps.Remove(this);
    }

    protected abstract IEnumerator CR_Run();

    protected virtual void Undo()
    {
    }

    const float ROT_SPEED = 5;

    public void ForceStopOnRoundEnd()
    {
        if (BCManager.BcIsRunning(bcPowerupTimer))
        {
            bcPowerupTimer.Stop(true);
        }
    }
    
    public void OnHit()
    {
        Debug.Log("Hit PowerUp: " + GetType());
        _particleSystem.enableEmission = true;
        AlrorioSingleton<PowerUpManager>.I.PlayPowerupSound();
        AlrorioSingleton<PowerUpManager>.I.RunningPowerUps.Add(this);
        AlrorioSingleton<PHints>.I.ShowHintPowerup();
        // Stops this instance's earlier timer, if it is still running, before a new one is started
        // into the same field.
        if (BCManager.BcIsRunning(bcPowerupTimer))
        {
            bcPowerupTimer.Stop(false);
        }
        AlrorioSingleton<ScoreManager>.I.PowerupTimes++;
        BCManager.Begin(ref bcPowerupTimer, CR_Run(), AlrorioSingleton<PowerUpManager>.I, OnEnd, OnForcedEnd, "PowerUp Timer: " + GetType());
    }
}

public class PowerUpCollider : AlrorioSingleton<PowerUpCollider>
{
    [SerializeField] float _cacheHeight;

    public PowerUp ThisPowerUp { get; private set; }
    
    public Renderer ThisRen { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        ThisRen = renderer;
    }

    void Start()
    {
        SetRandomPowerupType();
        enabled = false;
    }

    const float CHANCE_APPEAR = 1f;
    const float ROT_SPEED = 40;
    const float BOB_SPEED = 6;
    const float BOB_SCALE = .1f;
    const float BOB_HEIGHT = .2f;

    void Update()
    {
        Vector3 pos = ThisT.position;
        // realtimeSinceStartup ignores time scale. Height ranges from cacheHeight + 0.1 to
        // cacheHeight + 0.3, with one cycle lasting about 1.05 s (2π/6).
        pos.y = _cacheHeight + BOB_HEIGHT + Mathf.Sin(Time.realtimeSinceStartup * BOB_SPEED) * BOB_SCALE;
        ThisT.position = pos;

        float timeRotSpeed = Time.deltaTime*ROT_SPEED;
        // Yaw and roll turn at 40 degrees per second of scaled time, while pitch swings between
        // about -200 and +200 as the sine varies.
        ThisT.Rotate(Mathf.Sin(Time.realtimeSinceStartup) * timeRotSpeed*5, timeRotSpeed, timeRotSpeed);
    }

    private void SetPowerUpToType<T>() where T : PowerUp, new()
    {
        ThisPowerUp = new T();
        light.color = ThisPowerUp.Color;
        renderer.material.color = ThisPowerUp.Color;
        renderer.material.mainTexture = ThisPowerUp.Tex;
    }

    void OnTriggerEnter(Collider col)
    {
        CollectPowerup();
    }
    
    public void CollectPowerup()
    {
        // The held instance runs before it is replaced, so the collected type is the one that was
        // shown.
        ThisPowerUp.OnHit();
        enabled = false;
        SetRandomPowerupType();
    }

    void SetRandomPowerupType()
    {
        // Integer Random.Range excludes 6, so each of the six cases has an equal chance and the
        // default is not reached.
        switch (UnityEngine.Random.Range(0, 6))
        {
            case 0:
                SetPowerUpToType<PuBomb>();
                break;
            case 1:
                SetPowerUpToType<PuExtraTime>();
                break;
            case 2:
                SetPowerUpToType<PuHalfCars>();
                break;
            case 3:
                SetPowerUpToType<PuInvulnerable>();
                break;
            case 4:
                SetPowerUpToType<PuMoreFlyCamTime>();
                break;
	        case 5:
				SetPowerUpToType<PuCashForCrash>();
				break;
			default:
                throw new Exception();
        }
    }

    public void ResetPowerup()
    {
        if (!enabled)
        {
            // Random.value lies in 0 to 1 inclusive, so with CHANCE_APPEAR at 1 this never
            // returns. An already enabled pickup is only moved.
            if (UnityEngine.Random.value > CHANCE_APPEAR)
                return;
            enabled = true;
        }
        ThisT.position = AlrorioSingleton<VehicleSorter>.I.GetPowerupSpace().position;
        // Caches the spawn height as the base for the bob in Update.
        _cacheHeight = ThisT.position.y;
    }

    private void SetComponents(bool isOn)
    {
        // Toggled from OnEnable and OnDisable, so a disabled pickup is invisible and cannot be
        // triggered.
        renderer.enabled = isOn;
        collider.enabled = isOn;
        light.enabled = isOn;
    }

    protected void OnEnable()
    {
        SetComponents(true);
    }
    
    protected void OnDisable()
    {
        SetComponents(false);
    }
}
