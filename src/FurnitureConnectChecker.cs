/*
 * Shows or hides the joining pieces between neighbouring connector furniture on the floor grid.
 * Each registered chip keeps its furniture id and the first child of its object. A chip's X piece
 * is on when the chip one step right has the same furniture id, and its Z piece is on when the
 * chip one step forward does. Registering or removing a chip re-checks the chips to its left and
 * behind, because those are the chips that look at it. Normal and road connectors are kept in
 * separate dictionaries, so the two kinds never join each other.
 */
using System.Collections.Generic;
using UnityEngine;

public class FurnitureConnectChecker
{
	/// <summary>
	/// Pairs the furniture id used for matching with the transform whose connector nodes are
	/// toggled.
	/// </summary>
	private class ConnectorData
	{
		public ConnectorData(int id, Transform tf)
		{
			this.FurnitureId = id;
			this.Transform = tf;
		}

		public int FurnitureId
		{
			get;
			set;
		}

		public Transform Transform
		{
			get;
			set;
		}
	}

	private Dictionary<int, FurnitureConnectChecker.ConnectorData> mDicConnector;

	private Dictionary<int, FurnitureConnectChecker.ConnectorData> mDicRoadConnector;

	public FurnitureConnectChecker()
	{
	}

	private void RegistConnectorBase(Dictionary<int, FurnitureConnectChecker.ConnectorData> dic_connector, int floor_id, int furniture_id, GameObject obj)
	{
		// An object with no children is never registered, so it never joins and its neighbours
		// never see it.
		if (obj.transform.childCount == 0)
		{
			return;
		}
		// Add throws if the floor id is already registered in this dictionary.
		dic_connector.Add(floor_id, new FurnitureConnectChecker.ConnectorData(furniture_id, obj.transform.GetChild(0)));
		Vector3 floor_pos = FurnitureUtility.ToFloorVec(floor_id);
		// The chip itself is refreshed first, then its left and back neighbours, whose right or
		// forward lookup now finds this chip.
		this.UpdateConnector(dic_connector, floor_pos);
		this.UpdateConnector(dic_connector, floor_pos + Vector3.left);
		this.UpdateConnector(dic_connector, floor_pos + Vector3.back);
	}

	public void RegistConnector(int floor_id, int furniture_id, GameObject obj)
	{
		if (this.mDicConnector == null)
		{
			this.mDicConnector = new Dictionary<int, FurnitureConnectChecker.ConnectorData>();
		}
		this.RegistConnectorBase(this.mDicConnector, floor_id, furniture_id, obj);
	}

	public void RegistRoadConnector(int floor_id, int furniture_id, GameObject obj)
	{
		if (this.mDicRoadConnector == null)
		{
			this.mDicRoadConnector = new Dictionary<int, FurnitureConnectChecker.ConnectorData>();
		}
		this.RegistConnectorBase(this.mDicRoadConnector, floor_id, furniture_id, obj);
	}

	private void RemoveConnectorBase(Dictionary<int, FurnitureConnectChecker.ConnectorData> dic_connector, int floor_id)
	{
		if (dic_connector == null)
		{
			return;
		}
		if (dic_connector.ContainsKey(floor_id))
		{
			dic_connector.Remove(floor_id);
		}
		Vector3 floor_pos = FurnitureUtility.ToFloorVec(floor_id);
		// Only the neighbours are refreshed; the removed chip's own nodes keep their last state.
		this.UpdateConnector(dic_connector, floor_pos + Vector3.left);
		this.UpdateConnector(dic_connector, floor_pos + Vector3.back);
	}

	public void RemoveConnector(int floor_id)
	{
		this.RemoveConnectorBase(this.mDicConnector, floor_id);
	}

	public void RemoveRoadConnector(int floor_id)
	{
		this.RemoveConnectorBase(this.mDicRoadConnector, floor_id);
	}

	/// <summary>
	/// Empties both dictionaries but keeps them for later registrations; the visibility of the
	/// nodes is not reset.
	/// </summary>
	public void Clear()
	{
		if (this.mDicConnector != null)
		{
			this.mDicConnector.Clear();
		}
		if (this.mDicRoadConnector != null)
		{
			this.mDicRoadConnector.Clear();
		}
	}

	private void UpdateConnector(Dictionary<int, FurnitureConnectChecker.ConnectorData> dic_connector, Vector3 floor_pos)
	{
		if (dic_connector == null)
		{
			return;
		}
		int key = FurnitureUtility.ToFloorId(floor_pos);
		if (!dic_connector.ContainsKey(key))
		{
			return;
		}
		FurnitureConnectChecker.ConnectorData connectorData = dic_connector[key];
		if (connectorData == null || connectorData.Transform == null)
		{
			return;
		}
		int key2 = FurnitureUtility.ToFloorId(floor_pos + Vector3.right);
		Transform transform = connectorData.Transform.Find(Define.Furniture.CONNECT_X_NODE_NAME);
		// Example: chips A and B both hold furniture 5, with B one step right of A, so A's X node
		// turns on. If B held furniture 6 instead, A's X node would turn off. A missing node is
		// skipped.
		if (dic_connector.ContainsKey(key2) && dic_connector[key2].FurnitureId == connectorData.FurnitureId)
		{
			if (transform)
			{
				transform.gameObject.SetActive(true);
			}
		}
		else if (transform)
		{
			transform.gameObject.SetActive(false);
		}
		int key3 = FurnitureUtility.ToFloorId(floor_pos + Vector3.forward);
		Transform transform2 = connectorData.Transform.Find(Define.Furniture.CONNECT_Z_NODE_NAME);
		if (dic_connector.ContainsKey(key3) && dic_connector[key3].FurnitureId == connectorData.FurnitureId)
		{
			if (transform2)
			{
				transform2.gameObject.SetActive(true);
			}
		}
		else if (transform2)
		{
			transform2.gameObject.SetActive(false);
		}
	}
}
