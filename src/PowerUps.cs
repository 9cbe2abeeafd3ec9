/*
 * Concrete power-ups, each passing a colour and a texture/particle id to the base and supplying a
 * CR_Run coroutine that applies the effect. The flags Invulnerable, InfiniteFlyTime and
 * CashForCrash are static, so other code reads them without holding an instance. Undo, called from
 * the base OnEnd, clears them.
 */
using System.Collections;
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class PuBomb : PowerUp
{
    const float BOMB_FORCE = 50000;
    const float BOMB_WAIT = .1f;

    public PuBomb() : base(Color.red, 0) { }

    protected override IEnumerator CR_Run()
    {
        // Cars are launched one at a time, 0.1 s apart, so with 20 active vehicles CR_Run lasts
        // about 2 s. Each launch is a separate coroutine started on PowerUpManager.
        foreach (var pair in AlrorioSingleton<VehicleSorter>.I.AllVehicles.Values.SelectMany(tArray => tArray))
        {
            if (!pair.VehicleT.gameObject.activeSelf)
                continue;
            AlrorioSingleton<PowerUpManager>.I.StartCoroutine(CR_BombCar(pair.VehicleT));
            yield return new WaitForSeconds(BOMB_WAIT);
        }
    }

    private IEnumerator CR_BombCar(Transform vehicleT)
    {
        AlrorioSingleton<GameManager>.I.PlayBombSound(1);
        vehicleT.rigidbody.AddForce(Vector3.up * BOMB_FORCE, ForceMode.Impulse);
        yield return new WaitForSeconds(3);
        vehicleT.localPosition = new Vector3(10000, 0, 0);
    }
}

public class PuExtraTime : PowerUp
{
    public float TotalTimeBonus { get; private set; }
    public float TimeBonusTimes { get; private set; }

    public PuExtraTime() : this(60000, 20) { }

    public PuExtraTime(float totalTimeBonus, float timeBonusTimes = 20) : base(Color.yellow, 1)
    {
        TotalTimeBonus = totalTimeBonus;
        TimeBonusTimes = timeBonusTimes;
    }

    protected override IEnumerator CR_Run()
    {
        // The defaults give 60000 / 20 = 3000 per step, over 20 steps 0.2 s apart, for about 4 s
        // in all. With zero steps the loop does nothing.
        float perTime = TotalTimeBonus / TimeBonusTimes;

        for (int i=0; i < TimeBonusTimes; i++)
        {
            AlrorioSingleton<GameManager>.I.IncreaseTime(perTime);
            yield return new WaitForSeconds(.2f);
            AlrorioSingleton<GameManager>.I.PlayMoneySound();
        }
    }
}

public class PuHalfCars : PowerUp
{
    public PuHalfCars() : base(new Color(1, 0, 1), 2) { }

    protected override IEnumerator CR_Run()
    {
        AlrorioSingleton<VehicleSorter>.I.VehiclesCutHalf();
        Undo();
        yield break;
    }

    protected override void Undo()
    {
        AlrorioSingleton<VehicleSorter>.I.VehiclesRestoreHalf();
    }
}

public class PuInvulnerable : PowerUp
{
    public static bool Invulnerable { get; private set; }

    public PuInvulnerable() : base(Color.blue, 3) { }

    protected override IEnumerator CR_Run()
    {
        Invulnerable = true;
        // Damages goes through its setter, so DamagesTotal keeps the damage taken before this
        // reset.
        AlrorioSingleton<ScoreManager>.I.Damages = 0;
        yield return new WaitForSeconds(60);
    }

    protected override void Undo()
    {
        Invulnerable = false;
    }
}

public class PuMoreFlyCamTime : PowerUp
{
    public static bool InfiniteFlyTime { get; private set; }

    public PuMoreFlyCamTime() : base(Color.cyan, 4) { }

    protected override IEnumerator CR_Run()
    {
        InfiniteFlyTime = true;
        // While InfiniteFlyTime is set, Player.Update also refills the budget to the maximum every
        // frame.
        AlrorioSingleton<Player>.I.FlyCamTime = Player.MAX_FLY_CAM_TIME;
        AlrorioSingleton<PHud>.I.UpdateFlyCamSlider();
        yield return new WaitForSeconds(30);
    }

    protected override void Undo()
    {
        InfiniteFlyTime = false;
    }
}

public class PuCashForCrash : PowerUp
{
	public static bool CashForCrash { get; private set; }

	public PuCashForCrash() : base(Color.green, 5) 
    {
	    Debug.Log("HERE");
    }

	protected override IEnumerator CR_Run()
	{
		CashForCrash = true;
		// Example: Cnt 100 and Damages 35 become Cnt 135 and Damages 0. DamagesTotal is unchanged
		// because the setter only counts increases.
		AlrorioSingleton<ScoreManager>.I.Cnt += AlrorioSingleton<ScoreManager>.I.Damages;
		AlrorioSingleton<ScoreManager>.I.Damages = 0;
		yield return new WaitForSeconds(10);
	}

	protected override void Undo()
	{
		CashForCrash = false;
	}
}
