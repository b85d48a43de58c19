// Stand-in for the Unity engine: RectTransformUtility (screen points to and from rect-local points).
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if (cam == null)
			{
				return new Vector2(worldPoint.x, worldPoint.y);
			}
			return cam.WorldToScreenPoint(worldPoint);
		}

		// A screen-space canvas covers the screen whatever camera renders it, so a point under such
		// a canvas is found from the canvas's own placement; other rects use the camera's ray.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Vector3 world;
			if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world))
			{
				return false;
			}
			localPoint = rect.InverseTransformPointInternal(world);
			return true;
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			Vector2 local_point;
			return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local_point) && rect.rect.Contains(local_point);
		}

		internal static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			Canvas canvas = Canvas.RootOf(rect);
			if (canvas != null && canvas.IsScreenRoot())
			{
				float scale = canvas.scaleFactor > 0.0f ? canvas.scaleFactor : 1.0f;
				Vector3 canvas_point = new Vector3((screenPoint.x - Screen.width * 0.5f) / scale, (screenPoint.y - Screen.height * 0.5f) / scale, 0.0f);
				worldPoint = canvas.transform.TransformPointInternal(canvas_point);
				return true;
			}
			if (cam == null)
			{
				worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
				return true;
			}
			// The ray through the point meets the rect's plane.
			Ray ray = cam.ScreenPointToRay(screenPoint);
			Vector3 normal = rect.rotation * Vector3.back;
			float denominator = Vector3.Dot(ray.direction, normal);
			worldPoint = Vector3.zero;
			if (Mathf.Abs(denominator) < 1e-6f)
			{
				return false;
			}
			float distance = Vector3.Dot(rect.position - ray.origin, normal) / denominator;
			if (distance < 0.0f)
			{
				return false;
			}
			worldPoint = ray.GetPoint(distance);
			return true;
		}
	}
}
