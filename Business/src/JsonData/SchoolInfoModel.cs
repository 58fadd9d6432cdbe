namespace Business.JsonData
{

    // 用户信息的数据结构
    public class SchoolInfoModel
    {
        /// <summary>
        /// Strings default to empty and identity to 1 (student), so an unfilled profile holds no
        /// nulls.
        /// </summary>
        public string name { get; set; } = "";//是 名称
        public string sex { get; set; } = "";//是 性别(男/male，女/female)
        public string entranceYear { get; set; } = "";// 入学年份
        public string classes { get; set; } = "";// 是 班级
        public string school { get; set; } = "";// 是 学校
        public string email { get; set; } = "";// 是 邮箱(作为区分身份的标志)
        public int identity { get; set; } = 1;// 在school系统中的身份（1：学生，2：老师）

        public string createTime { get; set; } = "";//创建的时间
        public string userId { get; set; } = "";
    }
}
