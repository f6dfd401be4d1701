/*
 * A falling rock that, once initialised, warns the tiles beneath it, drops at moveSpeed, and on
 * contact kills diggers, destroys tiles that are not invincible and switches off background tiles,
 * all with KillReason.CaveIn. Enabled instances are tracked in the static activeRocks list. After
 * falling 30 units below its start it unparents its particles, records a miscellaneous event for
 * the living primary player if it is the final rock and the level is playing, and calls
 * DestroyObject. Initialise must be called after the rock is placed, since Update does nothing
 * until then and startY comes from that position.
 */
using System.Collections.Generic;
using UnityEngine;

public class CaveInRock : PooledObject
{
	public static List<CaveInRock> activeRocks = new List<CaveInRock>();

	public Transform _transform;
	private float startY;
	public LayerMask tileMask;
	private Tile workerTile;

	RaycastHit[] hits = new RaycastHit[256];

	public float moveSpeed = 5f;

	public Transform[] meshes;
	public bool isWide;
	public bool isFinal;

	private bool initialised;

	public ParticleSystem[] particles;
	public Transform[] particlesT;

	private Digger credit;

	/// <summary>
	/// Wide rocks also warn the columns one unit to either side. Kills are credited to the primary
	/// player only when the current card bonus grants cave-in credit; otherwise credit stays null.
	/// </summary>
	public void Initialise ()
	{
		startY = _transform.position.y;

		var xPos = _transform.position.x;

		NotifyTiles(xPos);
		if(isWide)
		{
			NotifyTiles (xPos - 1f);
			NotifyTiles (xPos + 1f);
		}

		credit = null;
		AttatchParticles(true);
		if (CardM.inst.currentCardBonusInfo != null && CardM.inst.currentCardBonusInfo.playerGetsCaveInCredit)
		{
			credit = Digger_Player.PrimaryPlayer;
		}

		for (int i = 0; i < meshes.Length; i++)
		{
			meshes[i].localEulerAngles = new Vector3(0f, Random.Range(0, 360), 0f);
		}

		initialised = true;
	}

	void OnEnable()
	{
		if(!activeRocks.Contains(this))
		{
			activeRocks.Add (this);
		}
	}

	void OnDisable()
	{
		if(activeRocks.Contains(this))
		{
			activeRocks.Remove (this);
		}
	}

	/// <summary>
	/// Attaching pairs particlesT[i] with meshes[i], so meshes needs at least as many entries as
	/// particlesT.
	/// </summary>
	void AttatchParticles (bool attatch)
	{
		if (attatch)
		{
			for (int i=0; i < particlesT.Length; i++)
			{
				particlesT[i].SetParent(meshes[i], false);
				particlesT[i].localPosition = new Vector3(0f, 1.26f, 0f);
				particlesT[i].localScale = Vector3.one;
				ShowParticles(true);
			}
		}
		else
		{
			for (int i=0; i < particlesT.Length; i++)
			{
				particlesT[i].SetParent(null, true);
				ShowParticles(false);
			}
		}
	}

	void ShowParticles (bool show)
	{
		for (int i=0; i < particles.Length; i++)
		{
			if (show)
				particles [i].Play ();
			else
				particles [i].Stop ();
		}
	}

	void NotifyTiles(float x)
	{
		// Casts 30 units straight down from the rock's column, the same distance it falls before
		// removal, collecting up to 256 hits in the reused buffer.
		int hitCount = Physics.RaycastNonAlloc(new Vector3(x, _transform.position.y, _transform.position.z), -Vector3.up, hits, 30f, tileMask);

		for (int i=0; i < hitCount; i++)
		{
			if (hits[i].collider != null)
			{
				workerTile = hits[i].collider.GetComponent<Tile>();
				if (workerTile != null)
				{
					workerTile.OnAboutToBeKilledByCaveIn(this);
				}
			}
		}
	}
	
	void Update ()
	{
		if (!initialised)
			return;

		_transform.Translate(-Vector3.up * moveSpeed * GameTime.deltaTime);

		if (_transform.position.y < startY - 30f)
		{
			// Only the first particle transform's parent is checked, so detaching runs once rather
			// than on every frame below the limit.
			if (particlesT[0].parent != null)
			{
				AttatchParticles(false);
			}
			if (isFinal && Digger_Player.PrimaryPlayer != null && !Digger_Player.PrimaryPlayer.IsDead && LM.inst.currentState == LevelState.Playing)
			{
				Digger_Player.PrimaryPlayer.miscellaneousEvents.Add(10, 1);
			}
			DestroyObject();
		}
	}

	Digger digger;
	Tile tile;
	BackgroundTile bg;

	/// <summary>
	/// Checks run in order and stop at the first match: a digger on the collider or its parent,
	/// then a tile, then a background tile.
	/// </summary>
	void OnTriggerEnter (Collider other)
    {
	    digger = other.GetComponent<Digger>();

	    if (digger == null && other.transform.parent != null)
        {
            digger = other.transform.parent.GetComponent<Digger>();
        }
		if (digger != null)
		{
			digger.Kill (credit, null, KillReason.CaveIn);
			return;
        }

	    tile = other.GetComponent<Tile>();
		if (tile != null && !tile.isInvincible)
		{
			tile.DestroyTile (credit, KillReason.CaveIn);
			return;
        }

        bg = other.GetComponent<BackgroundTile>();
		if (bg != null)
		{
			bg.SetState(false);
			return;
        }
	}
}
