A001	1	Taro	Good	Tasty
A001	2	Hanako	Fine	OK
