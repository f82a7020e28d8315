using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class DrainParticles : MonoBehaviour
{
	ParticleSystem system;
	bool startMove;
	/// <summary>
	/// At most 1000 particles are read back. Awake emits 100.
	/// </summary>
	ParticleSystem.Particle[] energyCloud = new ParticleSystem.Particle[1000];
	Vector3 target = Vector3.zero;
	int particleCount;
	Dictionary<int, Vector3> originalPos = new Dictionary<int, Vector3>();

	void Awake()
	{
		system = GetComponent<ParticleSystem>();
		system.Emit(100);
		target = transform.position;
		// The target is taken once here, one world unit to the right of the emitter.
		target.x+=1; //Default when used for the tree but can change to match the player spells
		// Read right after Emit. DelayMove records a start point for each of these.
		particleCount = system.GetParticles(energyCloud); //Get the particles and set it to this variable
		StartCoroutine(DelayMove());
		
	}

	void LateUpdate()
	{
		if (startMove)
		{
			CheckParticles(); //Get count of particles and if it has changed remove an entry from dictionary
			MoveAlongPath(); // Move he particles
		}
	}

	void MoveAlongPath()
	{

		for (int i = 0; i < particleCount; i++)
		{
			Vector3 pos = energyCloud[i].position;
			energyCloud[i].velocity = Vector3.zero;
			float lerpPercent = (energyCloud[i].remainingLifetime / energyCloud[i].startLifetime);
			// Compared with particle positions, so this assumes the system simulates in local
			// space.
			Vector3 nextPoint = transform.InverseTransformPoint(target);
			

			// Particles left of the target step 0.05 right per frame along the curve. Particles at
			// or past it snap to the target, because Lerp with t = 1 returns nextPoint.
			if (energyCloud[i].position.x <= nextPoint.x)
			{
				//This is a mini math equation to get somewhere close to an upside down parabola 
				Vector2 TempPos = pos;
				float midX = TempPos.x + 0.05f;
				TempPos.x = midX;
				float H = (nextPoint.x - originalPos[i].x) / 2;
				float a = (originalPos[i].y - H) / -(originalPos[i].x - nextPoint.x);
				float b = ((originalPos[i].x - midX) * (nextPoint.x - TempPos.x)) - originalPos[i].y;
				if (originalPos[i].y >= nextPoint.y)
				{
					TempPos.y = a * b;
				}
				else if (originalPos[i].y < nextPoint.y)
				{
					TempPos.y = -a * b;
				}
				// lerpPercent is remaining over start lifetime, so a new particle takes the full
				// step and a dying one barely moves.
				TempPos = Vector2.Lerp(pos, TempPos, lerpPercent); //Just to make sure we round all corners of our curve
				energyCloud[i].position = TempPos;
				// originalPos[i] assumes that index i still refers to the same particle.
				system.SetParticles(energyCloud, particleCount);
			}
			else
			{
				if (energyCloud[i].position.y != nextPoint.y)
				{
					energyCloud[i].position = Vector2.Lerp(pos, nextPoint, 1);
					system.SetParticles(energyCloud, particleCount);
					
				}
			}

		}
	}

	//Checks to see if what particles we have already used by comparing the number we have saved 
	// to the number oof current particles we have
	void CheckParticles()
	{
		particleCount = system.GetParticles(energyCloud);

		// Removes keys from the old count down to the new one, so the keys stay 0 to particleCount
		// - 1.
		if (particleCount < originalPos.Count)
		{
			for (int i = originalPos.Count; i >= particleCount; i--)
			{
				originalPos.Remove(i);
			} 
		}
	}

	//After a short delay this saves the positions of the emitted particles
	//as the start points for their paths, then lets them start moving
	IEnumerator DelayMove() 
	{
		// Start points are recorded 0.5 s after emission, not at emission.
		yield return new WaitForSeconds(0.5f);
		for (int i = 0; i < particleCount; i++)
		{
			originalPos.Add(i, energyCloud[i].position);
		}
		startMove = true;
	}
}
