1	Food
2	Books
