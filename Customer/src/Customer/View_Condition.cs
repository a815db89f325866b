/*
 * Stores one condition of a view: the view it belongs to, a field, an operator, a value and a
 * field used inside that value. It has no logic beyond plain get/set properties, and a new
 * instance starts with an ID of 0 and empty strings.
 */
using DataHelp;

namespace Customer
{
    /// <summary>
    ///视图的字段或者字段配置的值的定义
    /// </summary>
    public class View_Condition
    {
        private int _condition_id;
        private string _ViewID;
        private string _fields;
        private string _operater;
        private string _value;
        private string _condition_fields;

        /// <summary>
        /// Starting every string at empty rather than null lets callers compare or concatenate
        /// without null checks, until a setter stores null.
        /// </summary>
        public View_Condition()
        {
            _condition_id = 0;
            _ViewID = "";
            _fields = "";
            _operater = "";
            _value = "";
            _condition_fields = "";

        }

        public int Condition_ID
        {
            get { return _condition_id; }
            set { _condition_id = value; }
        }
        /// <summary>
        ///视图的从属
        /// </summary>
        public string ViewID
        {
            get { return _ViewID; }
            set { _ViewID = value; }
        }
        /// <summary>
        /// 视图的字段
        /// </summary>
        public string fields
        {
            get { return _fields; }
            set { _fields = value; }
        }
        /// <summary>
        /// 视图的运算符
        /// </summary>
        public string operater
        {
            get { return _operater; }
            set { _operater = value; }
        }
        /// <summary>
        /// 视图的字段值配置
        /// </summary>
        public string value
        {
            get { return _value; }
            // Inside a setter, value names the incoming setter parameter, not this property, so
            // this line stores the new value rather than recursing.
            set { _value = value; }
        }
        /// <summary>
        /// 视图的字段值配置中的字段
        /// </summary>
        public string Condition_fields
        {
            get { return _condition_fields; }
            set { _condition_fields = value; }
        }

    }
}
