/*
 * Defines numbered categories for world objects, from ground and characters to furniture.
 */
namespace Define {
	public static class Object {
		public enum TypeEnum {
			Ground = 0,
			Npc = 1,
			Animal = 2,
			Obstacle = 3,
			Gathering = 4,
			CustomActionPoint = 5,
			Floor = 6,
			Furniture = 7,
			DigItem = 8
		}
	}
}
