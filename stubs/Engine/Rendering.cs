// Stands in for the engine's visual and audio components: Sprite, Material, SpriteRenderer, Animator, ParticleSystem and AudioSource (state only, nothing is drawn or played).
namespace UnityEngine
{
	public class Sprite : Object
	{
	}

	public class Material : Object
	{
		public Color color;
	}

	public class SpriteRenderer : Component
	{
		public Color color = Color.white;
		public int sortingOrder;
	}

	/// <summary>Remembers the state played last; there are no animation clips.</summary>
	public class Animator : Component
	{
		public float speed = 1;

		/// <summary>The state name given to the last Play.</summary>
		public string CurrentStateName { get; private set; }

		public void Play(string stateName)
		{
			CurrentStateName = stateName;
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			CurrentStateName = stateName;
		}

		/// <summary>Nothing to advance: there are no clips.</summary>
		public void Update(float deltaTime)
		{
		}
	}

	public class ParticleSystem : Component
	{
		float m_RateMin;
		float m_RateMax;

		public EmissionModule emission
		{
			get { return new EmissionModule(this); }
		}

		/// <summary>A view of the system's emission settings: writes go through to the system.</summary>
		public struct EmissionModule
		{
			readonly ParticleSystem m_System;

			internal EmissionModule(ParticleSystem system)
			{
				m_System = system;
			}

			public MinMaxCurve rate
			{
				get { return new MinMaxCurve { constantMin = m_System.m_RateMin, constantMax = m_System.m_RateMax }; }
				set
				{
					m_System.m_RateMin = value.constantMin;
					m_System.m_RateMax = value.constantMax;
				}
			}
		}

		public struct MinMaxCurve
		{
			public float constantMin;
			public float constantMax;
		}
	}

	public class AudioSource : Component
	{
		public float volume = 1;
	}
}
