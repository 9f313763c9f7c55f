using System.Text.RegularExpressions;

/// <summary>
/// E-mail checks for the account windows: the format, and a likely typo of a common mail domain.
/// </summary>
public static class EmailUtil
{
	static readonly string[] commonDomains = { "gmail.com", "hotmail.com", "yahoo.com", "outlook.com", "live.com", "aol.com", "icloud.com" };

	public static bool IsEmail(string email)
	{
		return email != null && Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
	}

	/// <summary>
	/// True when the e-mail is invalid (suggestion empty) or its domain is one or two edits away
	/// from a common one (suggestion is the e-mail with that domain).
	/// </summary>
	public static bool IsMistyped(string email, out string suggestion)
	{
		suggestion = string.Empty;
		if (!IsEmail(email))
			return true;

		int at = email.LastIndexOf('@');
		string domain = email.Substring(at + 1).ToLower();
		int best = 3;
		foreach (string common in commonDomains)
		{
			int distance = domain.Distance(common);
			if (distance < best)
			{
				best = distance;
				suggestion = distance == 0 ? string.Empty : email.Substring(0, at + 1) + common;
			}
		}
		return best > 0 && best < 3;
	}
}
