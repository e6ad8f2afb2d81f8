namespace ICCardMatch.Models {
    /// <summary>
    /// 班级树节点：学校、年级（id 为 g+年级）、院系（id 为 a+院系代码）、班级（id 为班级编号）
    /// </summary>
    public class ClassNode {
        public string id { get; set; }
        public string text { get; set; }
        public ClassNode[] children { get; set; }
    }
}
