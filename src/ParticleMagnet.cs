using UnityEngine;
using System.Collections;

public class ParticleMagnet : MonoBehaviour
{
	/// <summary>
	/// Goes to the center of the particleSystem and represents a
	/// pool of particles.
	/// It's supposed you initialize ParticleSystem
	/// with emit 0 and lifetime are greater than usual (1.5 sec).
	/// It's helps you hide new incomming particles.
	/// </summary>
	ParticleSystem pSystem;

	public float radius = 5;
	public Transform player;
	public Vector2 randomForce = new Vector2(0, 100);
	
	private int toEmit;
	private Vector3 toEmitPosition;

	public float startTime = 25;
	
	void Awake ()
	{
		pSystem = GetComponent<ParticleSystem>();
		// A fixed pool: every particle is emitted once here and then recycled.
		particles = new ParticleSystem.Particle[maxParticles];
		coins = new Coin[maxParticles];

		//Emit and initialize park pos
		pSystem.Emit (maxParticles);
		pSystem.GetParticles (particles);
		for (int i=0; i < particles.Length; i++)
		{
			// An endless lifetime keeps the system from removing particles. Parking hides them far
			// away.
			particles[i].lifetime = float.MaxValue;
			particles[i].position = parkPos;
		}
		pSystem.SetParticles (particles, particles.Length);
	}

	int maxParticles = 100;
	Vector3 parkPos = new Vector3 (-9999,-9999,-9999);
	struct Coin
	{
		public float lifetime;
		public float force;
	}
	ParticleSystem.Particle[] particles;
	Coin[] coins;

	int currentParticle;

	public void Update ()
	{
		pSystem.GetParticles (particles);
		// Releases one coin per frame, so 10 coins take 10 frames.
		if (toEmit > 0)
		{
			particles[currentParticle].position = toEmitPosition;
			particles[currentParticle].lifetime = pSystem.startLifetime;
			particles[currentParticle].velocity = Random.onUnitSphere;
			coins[currentParticle].lifetime = pSystem.startLifetime;
			coins[currentParticle].force = Random.Range(randomForce.x, randomForce.y);
			currentParticle++;
			// Wrapping reuses the oldest slot even if it is still in flight.
			if (currentParticle >= particles.Length)
				//Loop
				currentParticle = 0;
			
			toEmit--;
		}

		for(int i =0; i < particles.Length; i++) 
		{
			// Coin lifetime, not particle lifetime, decides whether a slot is live. Zero or less
			// means free.
			if (coins[i].lifetime <= 0)
			{
				particles[i].position = parkPos;
				continue;
			}

			coins[i].lifetime -= Time.deltaTime;
			if (coins[i].lifetime <= 0)
			{
				//destroy it forever
				particles[i].lifetime = float.MaxValue;
				particles[i].position = parkPos;
				continue;
			}

			float dist = Vector3.Distance(player.position, particles[i].position);
			if ( dist < radius ) { 
				
				// Within 1 unit the coin is collected and its slot freed.
				if (dist < 1) 
				{
					//destroy complete
					particles[i].lifetime = float.MaxValue;
					particles[i].position = parkPos;
					coins[i].lifetime = 0;
				}
				else if (coins[i].lifetime < startTime)
				particles[i].position = Vector3.Lerp(particles[i].position, player.position + Vector3.up, Time.deltaTime*coins[i].force);
			}
		} 

		pSystem.SetParticles (particles, particles.Length);
	}

	/// <summary>
	/// Emit the specified amount starts from coin position and moves to the player
	/// </summary>
	/// Important: if previously started move to player, not emiting to this frame.
	/// <param name='amount'>
	/// Amount.
	/// </param>
	public void Emit (int amount, Vector3 position)
	{
		// A request made while a batch is still being released is dropped.
		if (toEmit > 0) 
			return;

		StartCoroutine (EmitDelayed(amount, position));
	}

	IEnumerator EmitDelayed (int amount, Vector3 position)
	{
		while (toEmit > 0)
			yield return new WaitForSeconds(0.1f);

		toEmit = amount;
		toEmitPosition = position;
	}
}
