/*
 * Builds the app's main menu as one category of Sample entries. Each entry pairs a localized title
 * with a page type, thumbnail and icon. CreateSamples picks the entries by checking permission
 * numbers and, for one entry, the stored user type and holder flag. InitializeSamples derives a
 * category list, a flat list and a one-header-per-category grouping from that result. The static
 * getters build all of it lazily on first read and share these fields, so callers get the same
 * instances until ReloadSamples rebuilds them.
 */
namespace DradeVo.App.ViewModel
{
	using DradeVo.App.Entities;
	using DradeVo.App.Helpers;
	using DradeVo.App.Models;
	using DradeVo.App.Resources;
	using DradeVo.App.Services;
	using DradeVo.App.Views;
	using Plugin.Multilingual;
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Reflection;
	using System.Resources;
	using Xamarin.Forms;

	public static class SamplesDefinition
	{
        /// <summary>
        /// Hex colors for category backgrounds; only index 0 is read here, for the single menu
        /// category.
        /// </summary>
        public static string[] _categoriesColors =
        {
            "#921243",				
			"#B31250",			
			"#CD195E",	
			"#56329A",				
			"#6A40B9",			
			"#7C4ECD",	
			"#525ABB",				
			"#5F7DD4",			
			"#7B96E5",			
		};


        #region Create Samples

        /// <summary>
        /// Set while InitializeSamples runs; a nested call during that time returns without
        /// rebuilding anything.
        /// </summary>
        private static bool _isLoading;

        private static List<SampleCategory> _samplesCategoryList;

        public static List<SampleCategory> SamplesCategoryList
        {
            get
            {
                // Built on first access; later reads return the same list without checking
                // permissions again.
                if (_samplesCategoryList == null)
                    InitializeSamples();
                return _samplesCategoryList;
            }
        }

        private static Dictionary<string, SampleCategory> _samplesCategories;

        public static Dictionary<string, SampleCategory> SamplesCategories
        {
            get
            {
                if (_samplesCategories == null)
                    InitializeSamples();
                return _samplesCategories;
            }
        }

        /// <summary>
        /// Flat list of every menu entry in menu order. It is public, so it can be replaced from
        /// outside, and the getter rebuilds only while it is null.
        /// </summary>
        public static List<Sample> _allSamples;

        public static List<Sample> AllSamples
        {
            get
            {
                if (_allSamples == null)
                    InitializeSamples();
                return _allSamples;
            }
        }


        /// <summary>
        /// Rebuilds every cached collection from the current permissions and settings and returns
        /// the new flat list; instances handed out earlier keep their old contents.
        /// </summary>
        public static List<Sample> ReloadSamples()
        {
            InitializeSamples();
            return _allSamples;
        }


        private static List<SampleGroup> _samplesGroupedByCategory;

        public static List<SampleGroup> SamplesGroupedByCategory
        {
            get
            {
                if (_samplesGroupedByCategory == null)
                    InitializeSamples();

                return _samplesGroupedByCategory;
            }
        }

        /// <summary>
        /// Reads the culture once, so every title uses the same language. GetString looks up each
        /// key in AppResources for that culture. Entries are appended in a fixed order, which
        /// becomes the menu order: notifications (permission 20), personal data (21), associated
        /// accounts (22, plus conditions), change password (23) and sign out. With no permissions
        /// granted, the menu holds only the sign-out entry.
        /// </summary>
        internal static Dictionary<string, SampleCategory> CreateSamples()
		{
            Dictionary<string, SampleCategory> categories = new Dictionary<string, SampleCategory>();

            ResourceManager resmgr = new ResourceManager(typeof(AppResources).FullName, typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo currentCultureInfo = CrossMultilingual.Current.CurrentCultureInfo;

            var permiso = new PermisosModel();


            List<Sample> samples = new List<Sample>();


       
            if (permiso.TienePermiso(20))
            {
                samples.Add(new Sample(resmgr.GetString("NOTIFICACIONESMa", currentCultureInfo),
                type: typeof(NotificacionesPage),
                thumbnail: "dashboard_thumbnail_6.jpg",
                icon: Icon.FABell,
                popToRoot: false,
                addToPreviousPage: false,
                customNavigation: false,
                rootPageCustomNavigation: null));
            }

            if (permiso.TienePermiso(21))
            {
                samples.Add(new Sample(resmgr.GetString("DATOSPERSONALESMa", currentCultureInfo),
                type: typeof(PerfilPage),
                thumbnail: "dashboard_thumbnail_6.jpg",
                icon: Icon.FAInfoCircle,
                popToRoot: false,
                addToPreviousPage: false,
                customNavigation: false,
                rootPageCustomNavigation: null));
            }


            // All three conditions must hold. For example, IdTipo 2 with permission 22 but
            // IsTitular false leaves the entry out.
            if (Settings.IdTipo == 2 && Settings.IsTitular && permiso.TienePermiso(22))
            {
                samples.Add(new Sample(resmgr.GetString("CUENTASASOCIADASMa", currentCultureInfo),
                     type: typeof(CuentasAsociadasListPage),
                     thumbnail: "dashboard_thumbnail_1.jpg",
                     icon: Icon.FAUserPlus,
                     popToRoot: false,
                        addToPreviousPage: false,
                        customNavigation: false,
                        rootPageCustomNavigation: null));
            }

            if (permiso.TienePermiso(23))
            {
                samples.Add(new Sample(resmgr.GetString("CAMBIARCONTRASEÑAMa", currentCultureInfo),
                     type: typeof(ChangePasswordPage),
                     thumbnail: "dashboard_thumbnail_1.jpg",
                     icon: Icon.FAKey,
                     popToRoot: false,
                        addToPreviousPage: false,
                        customNavigation: false,
                        rootPageCustomNavigation: null));
            }


            // No permission check guards this entry, so it is present in every menu built here.
            samples.Add(new Sample(resmgr.GetString("CERRARSESIÓNMa", currentCultureInfo),
                    type: typeof(CerrarSesionPage),
                    thumbnail: "dashboard_thumbnail_1.jpg",
                    icon: Icon.FALock,
                    popToRoot: false,
                    addToPreviousPage: false,
                    customNavigation: false,
                    rootPageCustomNavigation: null
                ));



            // The menu lives in one category keyed "DradeVo". Its empty Name turns into an empty
            // group header.
            categories.Add("DradeVo", new SampleCategory
            {
                Name = "",
                BackgroundColor = Xamarin.Forms.Color.FromHex(_categoriesColors[0]),
                BackgroundImage = "",
                Icon = "",
                Badge = 2,
                SamplesList = samples
            });


            return categories;
        }

        /// <summary>
        /// Fills the four cached fields from one CreateSamples result. _samplesCategories is
        /// assigned before the loops, so reading SamplesCategories in the second loop finds it
        /// non-null and does not recurse.
        /// </summary>
        internal static void InitializeSamples()
		{
			if (_isLoading)
				return;

			_isLoading = true;

            _samplesCategories = CreateSamples();

            _samplesCategoryList = new List<SampleCategory>();

            foreach (var s in _samplesCategories.Values)
            {
                _samplesCategoryList.Add(s);
            }

            _allSamples = new List<Sample>();
            _samplesGroupedByCategory = new List<SampleGroup>();
            foreach (SampleCategory sampleCategory in SamplesCategories.Values)
			{
				// ToUpper applies the current culture's casing rules; a null Name would throw
				// here, so each category needs a non-null Name.
				SampleGroup sampleGroup = new SampleGroup(sampleCategory.Name.ToUpper());
				foreach (Sample sample in sampleCategory.SamplesList)
				{
					_allSamples.Add(sample);
					sampleGroup.Add(sample);
				}
				_samplesGroupedByCategory.Add(sampleGroup);
			}

			// Reached only when building completes; if CreateSamples throws, the flag stays set
			// and later calls return without building.
			_isLoading = false;
		}

		/// <summary>
		/// Raises the coordinator's main-menu signal before popping to the root page.
		/// PopToRootAsync is started without awaiting, so the method returns before navigation
		/// finishes.
		/// </summary>
		private static void RootPageCustomNavigation(INavigation navigation)
		{
			SampleCoordinator.RaisePresentMainMenuOnAppearance();
			navigation.PopToRootAsync();
		}

		#endregion Create Samples
	}

	/// <summary>
	/// Menu entries of one category plus its header text; SamplesGroupedByCategory holds one of
	/// these per category.
	/// </summary>
	public class SampleGroup : List<Sample>
	{
		private readonly string _name;

		public SampleGroup(string name)
		{
			_name = name;
		}

		public string Name
		{
			get { return _name; }
		}
	}

	/// <summary>
	/// Data for one menu category; here only CreateSamples fills it, and InitializeSamples reads
	/// Name and SamplesList.
	/// </summary>
	public class SampleCategory
	{
		public string Name { get; set; }

		public Color BackgroundColor { get; set; }

		public string BackgroundImage { get; set; }

		public List<Sample> SamplesList { get; set; }

        public string Icon { get; set; }

        public int Badge { get; set; }

        public SampleCategory()
		{
		}
	}


	/// <summary>
	/// Event data carrying the one Sample the event concerns; the value is fixed at construction.
	/// </summary>
	public class SampleEventArgs : EventArgs
	{
		private readonly Sample _sample;

		public SampleEventArgs(Sample newSample)
		{
			_sample = newSample;
		}

		public Sample Sample
		{
			get { return _sample; }
		}
	}
}
