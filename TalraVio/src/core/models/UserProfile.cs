namespace TalraVio.core.models
{
	/// <summary>
	/// The profile stored under users/$uid/profile, or a local anonymous one.
	/// </summary>
	public class UserProfile
	{
		public string Name {
			get;
			set;
		}
		public string Gender {
			get;
			set;
		}
		public string Email {
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the current city identifier. This is a
		/// mirror of Session.CurrentCityId.
		/// </summary>
		/// <value>The current city identifier.</value>
		public string CurrentCityId {
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the profile identifier. This is the CityId
		/// used in database/cities/city_list/
		/// </summary>
		/// <value>The city identifier.</value>
		public string CityId {
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this
		/// <see cref="TalraVio.core.models.UserProfile"/> has answered quiz.
		/// </summary>
		/// <value><c>true</c> if has answered quiz; otherwise, <c>false</c>.</value>
		public bool HasAnsweredQuiz {
			get;
			set;
		}

		/// <summary>
		/// Anonymous is marked only by Gender being "anonymous", so that value cannot be a real
		/// gender.
		/// </summary>
		public bool IsAnonymous()
		{
			return Gender == "anonymous";
		}

        /// <summary>
        /// Both city ids start as the default city, so the anonymous user has a selected city at
        /// once.
        /// </summary>
        public static UserProfile Anonymous (string cityId)
		{
            return new UserProfile{ 
                Gender = "anonymous", 
                CityId = cityId, 
                CurrentCityId = cityId
            };
		}
	}
}
