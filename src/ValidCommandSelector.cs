using System.Collections.Generic;

/// <summary>
/// Chooses the commands that may be offered now: one per button, the valid command with the
/// highest priority. On equal priority the command that comes first in the given list wins, so
/// callers order their lists by preference.
/// </summary>
public class ValidCommandSelector
{
	/// <summary>
	/// During the tutorial only commands that allow it are offered.
	/// </summary>
	private bool mIsTutorial;

	public ValidCommandSelector(bool is_tutorial)
	{
		mIsTutorial = is_tutorial;
	}

	/// <summary>
	/// Returns the chosen commands in the order their buttons first appear in the list. A null
	/// list gives null; a list with nothing valid gives an empty array.
	/// </summary>
	public ICommand[] SelectValidCommands(ICommand[] commands)
	{
		if (commands == null)
		{
			return null;
		}

		List<ICommand> selected = new List<ICommand>();
		for (int i = 0; i < commands.Length; i++)
		{
			ICommand command = commands[i];
			if (!IsValid(command))
			{
				continue;
			}

			int index = selected.FindIndex(x => x.GetButton() == command.GetButton());
			if (index == -1)
			{
				selected.Add(command);
			}
			else if (command.GetPriority() > selected[index].GetPriority())
			{
				// The stronger command takes over the slot of the button, keeping its place.
				selected[index] = command;
			}
		}

		return selected.ToArray();
	}

	/// <summary>
	/// Returns the chosen command whose button is pressed, or null. When several pressed buttons
	/// have a command, the one listed first is returned.
	/// </summary>
	public ICommand SelectValidCommand(ICommand[] commands, InputButtonModel buttons)
	{
		ICommand[] selected = SelectValidCommands(commands);
		if (selected == null)
		{
			return null;
		}

		for (int i = 0; i < selected.Length; i++)
		{
			if (buttons.Has(selected[i].GetButton()))
			{
				return selected[i];
			}
		}

		return null;
	}

	private bool IsValid(ICommand command)
	{
		if (command == null || !command.IsValid())
		{
			return false;
		}

		return !mIsTutorial || command.IsValidForTutorial();
	}
}
