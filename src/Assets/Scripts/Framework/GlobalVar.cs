using UnityEngine;

/// <summary>
/// Numbering starts at 1; ChineseTraditional is 6, and 0 names no language.
/// </summary>
enum LanguageButtonEnum
{
    English = 1,     // 英文
    Portuguese,      // 巴西葡萄牙文
    Spanish,         // 西班牙文
    Russian ,         // 俄文
    ChineseSimplified ,  // 简体中文
    ChineseTraditional ,  //繁体中文  
}
