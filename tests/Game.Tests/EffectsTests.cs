/*
 * Checks each CFX effect helper on its own bare object, made by Make, with time advanced through
 * the Engine.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class EffectsTests : GameTest
{
	static T Make<T>() where T : Component, new() => new GameObject(typeof(T).Name).AddComponent<T>();

	[Fact]
	public void AutoDestructShurikenEndsItsObjectOnceTheParticlesAreDone()
	{
		GameObject once = Make<ParticleSystem>().gameObject;
		once.AddComponent<CFX_AutoDestructShuriken>();
		// The prefab is pooled through CFX_SpawnSystem and only deactivated, while once is
		// destroyed; with a particle duration of 1 s both still run at 0.9 s and are finished by
		// 1.6 s, and the pool then hands the same instance back.
		GameObject prefab = Engine.Prefab(Make<ParticleSystem>().gameObject);
		prefab.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
		GameObject pooled = CFX_SpawnSystem.GetNextObject(prefab, true);
		Engine.Run(0.9);
		Assert.True(once != null && pooled.activeSelf);
		Engine.Run(0.7);
		Assert.True(once == null);
		Assert.True(pooled != null && !pooled.activeSelf);
		Assert.Same(pooled, CFX_SpawnSystem.GetNextObject(prefab, true));
	}

	[Fact]
	public void AutodestructWhenNoChildrenWaitsForTheLastChild()
	{
		// The parent lasts while it has a child and is gone one frame after its last child is
		// destroyed.
		GameObject parent = Make<CFX_AutodestructWhenNoChildren>().gameObject, child = new GameObject("Child");
		child.transform.parent = parent.transform;
		Engine.Frame();
		Assert.True(parent != null);
		Object.Destroy(child);
		Engine.Frame();
		Assert.True(parent == null);
	}

	[Fact]
	public void AutoRotateTurnsByDegreesPerSecond()
	{
		CFX_AutoRotate rotate = Make<CFX_AutoRotate>();
		rotate.rotation = new Vector3(0, 90, 0);
		Engine.Run(1);
		Assert.Equal(90, rotate.transform.eulerAngles.y, 3);
	}

	[Fact]
	public void RandomDirTurnsWithinItsRange()
	{
		CFX_Demo_RandomDir random = Make<CFX_Demo_RandomDir>();
		// Equal min and max leave no randomness, so the angles come out exact.
		random.min = random.max = new Vector3(10, 20, 30);
		Engine.Frame();
		Assert.Equal(new Vector3(10, 20, 30), random.transform.eulerAngles);
	}

	[Fact]
	public void RandomDirectionTranslateMovesAlongItsAxisAndFalls()
	{
		CFX_Demo_RandomDirectionTranslate move = Make<CFX_Demo_RandomDirectionTranslate>();
		move.baseDir = new Vector3(1, 0, 0);
		move.gravity = true;
		Engine.Run(1);
		Vector3 p = move.transform.position;
		// Along baseDir the object covers 30 in a second and falls 9.81 with gravity on; z is only
		// checked to lie between 0 and 30.
		Assert.InRange((p - new Vector3(30, -9.81f, p.z)).magnitude, 0, 0.001f);
		Assert.InRange(p.z, 0, 30);
	}

	[Fact]
	public void RotateCameraCirclesItsCentreWhileRotating()
	{
		CFX_Demo_RotateCamera camera = Make<CFX_Demo_RotateCamera>();
		camera.rotationCenter = new GameObject("Centre").transform;
		camera.transform.position = new Vector3(0, 0, 5);
		camera.speed = 90;
		Engine.Run(1);
		Assert.InRange((camera.transform.position - new Vector3(5, 0, 0)).magnitude, 0, 0.01f);
		// rotating is static, so the finally block puts it back for the tests that follow.
		CFX_Demo_RotateCamera.rotating = false;
		try
		{
			Engine.Run(1);
			Assert.InRange((camera.transform.position - new Vector3(5, 0, 0)).magnitude, 0, 0.01f);
		}
		finally
		{
			CFX_Demo_RotateCamera.rotating = true;
		}
	}

	[Fact]
	public void ShurikenThreadFixReplaysTheParticlesAFrameLater()
	{
		ParticleSystem sparks = Make<ParticleSystem>();
		GameObject effect = new GameObject("Effect");
		sparks.transform.parent = effect.transform;
		sparks.Stop();
		// Adding CFX_ShurikenThreadFix leaves the stopped system with emission off; a frame later
		// it emits and is alive again.
		effect.AddComponent<CFX_ShurikenThreadFix>();
		Assert.False(sparks.enableEmission || sparks.IsAlive(false));
		Engine.Frame();
		Assert.True(sparks.enableEmission && sparks.IsAlive(false));
	}

	[Fact]
	public void InspectorHelpUnlocks()
	{
		CFX_InspectorHelp help = Make<CFX_InspectorHelp>();
		help.Locked = true;
		help.gameObject.SendMessage("Unlock", null);
		Assert.False(help.Locked);
	}
}
