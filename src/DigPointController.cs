/*
 * Inspector-set pair of ids, Id and DigPointId, exposed read-only.
 */
using UnityEngine;

public class DigPointController : MonoBehaviour
{
	[SerializeField]
	private int mId;
	[SerializeField]
	private int mDigPointId;

	public int Id
	{
		get { return mId; }
	}

	public int DigPointId
	{
		get { return mDigPointId; }
	}
}
