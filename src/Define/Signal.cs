/*
 * Numbers the kinds of signal an animator can emit, such as sounds.
 */
namespace Define {
	public static class Signal {
		public enum AnimatorSignalTypeEnum {
			Effect = 0,
			Sound = 1,
			Command = 2,
			FootStep = 3,
			Voice = 4
		}
	}
}
