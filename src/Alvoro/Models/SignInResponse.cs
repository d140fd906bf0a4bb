/*
 * Carries the result of a sign-in, with email, error text, identifier and token all held as
 * strings.
 */
namespace Alvoro.Models
{
	public class SignInResponse
	{
		public string Email { get; set; }
		public string Error { get; set; }
		public string Id { get; set; }
		public string Token { get; set; }
	}
}
