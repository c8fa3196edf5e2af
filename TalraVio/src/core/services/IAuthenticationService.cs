using TalraVio.core.models;
using System;

namespace TalraVio.core.services
{
	/// <summary>
	/// Result of creating a user; UserCancelled covers a sign-in the user backed out of, apart from
	/// errors.
	/// </summary>
	public enum AuthCreateUserStatus {
		OK, UserAlreadyExists, Error, UserCancelled
	}

	/// <summary>
	/// Authentication service of the cross-platform calls.
	/// </summary>
	public interface IAuthenticationService
	{
        /// <summary>
        /// Gets a value indicating if the user tokens exist.
        /// </summary>
        /// <example>
        /// IsUserAuthenticated is true if the user has logged in previously.
        /// </example>
        /// <value><c>true</c> if the user is authenticated; otherwise, <c>false</c>.</value>
        bool IsUserAuthenticated { get; }

		/// <summary>
		/// Creates a user with email.
		/// </summary>
		/// <param name="name">User name.</param>
		/// <param name="email">User email.</param>
		/// <param name="cityId">City identifier.</param>
		/// <param name="gender">Gender.</param>
		/// <param name="callback">Callback.</param>
		void CreateUserWithEmail (string name, string email, string cityId, string gender, Action<AuthCreateUserStatus, UserProfile> callback);

		/// <summary>
		/// Creates a user with facebook.
		/// </summary>
		/// <param name="callback">Callback.</param>
		void CreateUserWithFacebook (Action<AuthCreateUserStatus, UserProfile> callback);

		/// <summary>
		/// Logouts the current user.
		/// </summary>
		void Logout();
	}
}
