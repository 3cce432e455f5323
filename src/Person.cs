namespace WithSettingRule
{
    /// <summary>
    /// Sample properties for the rule; each shows one accessor case.
    /// </summary>
    internal class Person
    {
        /// <summary>
        /// 年龄
        /// 333
        /// </summary>
        internal int Age
        {
            // Getter and setter share the property's access, so the read-write wording is
            // expected.
            get;
            set;
        }
        /// <summary>
        /// 个人信息描述
        /// </summary>
        public string Address 
        { 
            get; 
            // The private setter differs from public, so the read-only wording is expected.
            private set; 
        }
        /// <summary>
        /// 姓名desc
        /// 可写可读:
        /// </summary>
        public string Name 
        { 
            // The setter matches the property's access, so the read-write wording is expected.
            private get; 
            set; 
        }

        internal class Home
        {
            /// <summary>
            /// 地址
            /// </summary>
            internal string Address { get; set; }
            /// <summary>
            /// 电话
            /// </summary>
            public string Tel { get; set; }
        }
    }
}
