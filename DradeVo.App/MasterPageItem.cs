/*
 * Plain data holder: a title, an icon string and a Type.
 */
using System;

namespace DradeVo.App
{
    public class MasterPageItem
    {
        public string Title { get; set; }

        public string Icon { get; set; }

        public Type TargetType { get; set; }
    }
}
